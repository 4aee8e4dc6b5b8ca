/*
 * Connects .NET handlers for the ItemAdded and ItemRemoved events of a COM event source through a
 * single connection point. Both events share that connection point and the m_aEventSinkHelpers
 * list. Each add looks up the connection point on first use, advises a new sink helper carrying
 * only that handler's delegate, and records it with its cookie. Each remove unadvises the first
 * helper whose matching delegate equals the handler, and releases the connection point when that
 * was the last helper, so the next add starts over.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Microsoft.Vbe.Interop
{
    internal sealed partial class _dispReferencesEvents_EventProvider : _dispReferencesEvents_Event, IDisposable
    {
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;

        private UCOMIConnectionPoint m_ConnectionPoint;


        private void Init()
        {
            // The interface ID of the event interface whose connection point is looked up; both
            // events are delivered through this one connection point.
            Guid tmpIID = new Guid(0x0002E118, 0x0000, 0x0000, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46);

            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out m_ConnectionPoint);
            m_aEventSinkHelpers = new ArrayList();
        }

        
        public void add_ItemRemoved(_dispReferencesEvents_ItemRemovedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _dispReferencesEvents_SinkHelper helper = new _dispReferencesEvents_SinkHelper();
                // Advise returns the cookie stored on the helper, which remove_ItemRemoved,
                // remove_ItemAdded and Dispose pass to Unadvise.
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_ItemRemovedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        public void remove_ItemRemoved(_dispReferencesEvents_ItemRemovedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _dispReferencesEvents_SinkHelper helper = (_dispReferencesEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Helpers created by add_ItemAdded carry no ItemRemoved delegate, so the
                        // null check skips them and only helpers from add_ItemRemoved can be
                        // removed here.
                        if (helper.m_ItemRemovedDelegate != null && helper.m_ItemRemovedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count covers helpers of both events and is read before RemoveAt, so
                            // the connection point is released only when this was the last helper
                            // of either kind; with one ItemAdded and one ItemRemoved helper,
                            // removing either keeps it open.
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
        public void add_ItemAdded(_dispReferencesEvents_ItemAddedEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _dispReferencesEvents_SinkHelper helper = new _dispReferencesEvents_SinkHelper();
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_ItemAddedDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        public void remove_ItemAdded(_dispReferencesEvents_ItemAddedEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _dispReferencesEvents_SinkHelper helper = (_dispReferencesEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Mirrors remove_ItemRemoved: only helpers created by add_ItemAdded match,
                        // and only the first equal one is removed.
                        if (helper.m_ItemAddedDelegate != null && helper.m_ItemAddedDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count == 1)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }
            
        public _dispReferencesEvents_EventProvider(Object container)
        {
            // The container must implement the connection-point container interface; any other
            // object fails this cast when the provider is built.
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }
        public void Dispose()
        {
            lock (this)
            {
                // The helper list is kept, but the connection point becomes null, so a later add
                // runs Init, which replaces the list.
                if (m_ConnectionPoint != null)
                {
                    foreach (_dispReferencesEvents_SinkHelper helper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                }
            }
            GC.SuppressFinalize(this);
        }
    }
}
