using System;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.Devices;

namespace ExpoExcel.My
{
    /// <summary>
    /// Gives the application and computer objects that Visual Basic's My namespace gave, and the entry point
    /// </summary>
    internal static class MyProject
    {
        private static readonly MyApplication _Application = new MyApplication();
        private static readonly Computer _Computer = new Computer();

        /// <summary>
        /// Gives informations on the application (version, directory path)
        /// </summary>
        public static MyApplication Application
        {
            get { return _Application; }
        }

        /// <summary>
        /// Gives access to the computer components (clipboard)
        /// </summary>
        public static Computer Computer
        {
            get { return _Computer; }
        }

        [STAThread]
        internal static void Main()
        {
            MyApp.Initialize();
            if (MyApp.Initialized)
                System.Windows.Forms.Application.Run(new MainHiddenForm());
            MyApp.Dispose();
        }

        internal sealed class MyApplication
        {
            private readonly AssemblyInfo _Info = new AssemblyInfo(typeof(MyApplication).Assembly);

            public AssemblyInfo Info
            {
                get { return _Info; }
            }
        }
    }
}
