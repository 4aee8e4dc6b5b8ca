/*
 * Serves as the COM event sink a provider advises for each Click handler. Click forwards the event
 * to the stored delegate, if any, passing Handled and CancelDefault by reference so the handler's
 * changes reach the COM caller.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Vbe.Interop
{
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComVisibleAttribute(true)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _dispCommandBarControlEvents_SinkHelper : _dispCommandBarControlEvents
    {
        public _dispCommandBarControlEvents_ClickEventHandler m_ClickDelegate;
        public int m_dwCookie;
        public void Click(Object Ctrl, ref bool Handled, ref bool CancelDefault)
        {
            if (m_ClickDelegate != null)
                m_ClickDelegate(Ctrl, ref Handled, ref CancelDefault);
            return;
        }
        internal _dispCommandBarControlEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ClickDelegate = null;
        }
    }
}
