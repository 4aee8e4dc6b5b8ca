/*
 * Connects .NET Click handlers to a COM object's events through a connection point. The provider
 * is built from the event source object and looks up the connection point lazily when the first
 * handler is added. It advises one sink helper per handler, keeping each helper and its cookie in
 * m_aEventSinkHelpers. Removing the last handler unadvises it and releases the connection point,
 * so a later add starts over, while Dispose unadvises every remaining helper.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;


namespace Microsoft.Vbe.Interop
{
	internal sealed partial class _dispCommandBarControlEvents_EventProvider : _dispCommandBarControlEvents_Event, IDisposable
	{
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;

        private UCOMIConnectionPoint m_ConnectionPoint;


        private void Init()
        {
            // The interface ID of the event interface whose connection point is looked up.
            Guid tmpIID = new Guid(0x0002E131, 0x0000, 0x0000, 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46);

            m_ConnectionPointContainer.FindConnectionPoint(ref tmpIID, out m_ConnectionPoint);
            m_aEventSinkHelpers = new ArrayList();
        }

        
        public void add_Click(_dispCommandBarControlEvents_ClickEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _dispCommandBarControlEvents_SinkHelper helper = new _dispCommandBarControlEvents_SinkHelper();
                // Advise registers the helper with the COM source and returns the cookie that
                // remove_Click and Dispose later pass to Unadvise.
                m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_ClickDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }
        public void remove_Click(_dispCommandBarControlEvents_ClickEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _dispCommandBarControlEvents_SinkHelper helper = (_dispCommandBarControlEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (helper.m_ClickDelegate != null && helper.m_ClickDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count is read before RemoveAt, so 1 means the list is now empty; the
                            // connection point is released and both fields reset so the next
                            // add_Click runs Init again. Only the first helper holding an equal
                            // delegate is removed.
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
            
        public _dispCommandBarControlEvents_EventProvider(Object container)
        {
            // The container must implement the connection-point container interface; any other
            // object fails this cast when the provider is built.
            m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
        }

        public void Dispose()
        {
            lock (this)
            {
                // The helper list is not cleared here; a later add finds the connection point null
                // and runs Init, which replaces the list.
                if (m_ConnectionPoint != null)
                {
                    foreach (_dispCommandBarControlEvents_SinkHelper helper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                }
            }
            GC.SuppressFinalize(this);
        }
	}
}
