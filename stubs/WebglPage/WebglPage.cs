// Stand-in for the browser page that Jalnolin.WebglPlugin's DllImport("__Internal") reaches in a WebGL build:
// "__Internal" is resolved for Assembly-CSharp to libwebglpage.so (webglpage.c, built by host.csproj), which
// answers from the page folder DATA/page: the file "url" holds the page's address (its query gives the URI
// parameters), a file named after an element id holds that element's text.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Jalnolin.Host
{
    public static class WebglPage
    {
        private delegate void OpenFolder([MarshalAs(UnmanagedType.LPUTF8Str)] string path);

        private static IntPtr library;

        public static void Open(string dataDir)
        {
            if (library == IntPtr.Zero)
            {
                library = NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libwebglpage.so"));
                NativeLibrary.SetDllImportResolver(typeof(WebglPlugin).Assembly,
                    (name, assembly, paths) => name == "__Internal" ? library : IntPtr.Zero);
            }
            string folder = Directory.CreateDirectory(Path.Combine(dataDir, "page")).FullName;
            Marshal.GetDelegateForFunctionPointer<OpenFolder>(NativeLibrary.GetExport(library, "webglpage_open"))(folder);
        }
    }
}
