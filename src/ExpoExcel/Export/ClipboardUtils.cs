/*
 * Wraps the Windows Forms clipboard calls so that clearing or setting text reports success as
 * true, and any exception is turned into false instead of being propagated.
 */
using System;
using System.Windows.Forms;
using Braranex.SDK;
using Braranex.SDK.Logging;


namespace ExpoExcel.Export
{
	public static class ClipboardUtils
	{
		public static bool Clear()
		{
			try
			{
				Clipboard.Clear();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		
        public static bool SetText(string value)
		{
			try
			{
				Clipboard.SetText(value);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
