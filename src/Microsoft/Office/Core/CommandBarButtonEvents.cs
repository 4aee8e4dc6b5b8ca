/*
 * A COM event interface for a command bar button's click, plus a sink class that forwards each
 * incoming Click to an optional delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core {
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("000C0351-0000-0000-C000-000000000046")]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _CommandBarButtonEvents {
		[DispId(1)]
		void Click([In, MarshalAs(UnmanagedType.Interface)]CommandBarButton Ctrl, [In, Out] ref bool CancelDefault);
	}

	[ClassInterface(ClassInterfaceType.None)]
	internal sealed class _CommandBarButtonEvents_SinkHelper
		: _CommandBarButtonEvents {
		public int m_dwCookie;

		public Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler m_ClickDelegate;

		internal _CommandBarButtonEvents_SinkHelper() {
			this.m_dwCookie = 0;
			this.m_ClickDelegate = null;
		}

		public void Click(CommandBarButton Ctrl, ref bool CancelDefault) {
			// CancelDefault is passed by ref, so a change made by the handler reaches the COM
			// caller; with no delegate set, the call does nothing.
			if (this.m_ClickDelegate != null) {
				this.m_ClickDelegate(Ctrl, ref CancelDefault);
				return;
			}
		}
	}
}
