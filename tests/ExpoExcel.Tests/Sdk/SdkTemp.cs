using System;
using System.IO;
using System.Linq;

namespace ExpoExcel.Tests.Sdk
{
    /// <summary>
    /// A fresh folder for one test; give the library a folder made by Dir. The library joins paths with '\':
    /// under MONO_IOMAP=all that is a separator, without it "dir\file" is one name beside dir, still inside Root.
    /// Files and Read see both ways with '/' only.
    /// </summary>
    internal sealed class SdkTemp : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "sdk-" + Guid.NewGuid().ToString("N"));

        public SdkTemp() { Directory.CreateDirectory(Root); }

        public string Dir(string name) { var d = Path.Combine(Root, name); Directory.CreateDirectory(d); return d; }

        public string[] Files => Directory.GetFiles(Root, "*", SearchOption.AllDirectories).Select(f => f.Replace('\\', '/')).ToArray();

        public string Read(string endsWith) => File.ReadAllText(Directory.GetFiles(Root, "*", SearchOption.AllDirectories).Single(f => f.Replace('\\', '/').EndsWith(endsWith)));

        public void Dispose() { try { Directory.Delete(Root, true); } catch (IOException) { } }
    }
}
