/*
 * Checks that native libraries in the application directory still match stored hashes. The
 * constructor fills a map from expected hash to file path, picked by operating system and, outside
 * Linux, by process bitness; VerifyLibraries then hashes each file and compares it with its key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HostHelpers;
using Reporting;

namespace App.Secrets
{
    // Проверка контрольной суммы DLL-файла
    class NativeLibraryVerifier
    {
        /// <summary>
        /// Keyed by expected hash, so Add throws if two entries share a hash.
        /// </summary>
        readonly Dictionary<string, string> _libraries = new Dictionary<string, string>();
        readonly FileHasher _hasher = new FileHasher();

        public NativeLibraryVerifier()
        {
            FillLibraries();
        }

        // Возвращает false - сумма не совпадает с сохраненной
        public bool VerifyLibraries()
        {
            bool r = true;

            foreach (string md5 in _libraries.Keys)
            {
                string file = _libraries[md5];
                string fileMd5 = _hasher.ComputeHash(file);

                // Ordinal string comparison, so the hasher must return text in exactly the stored
                // format, case included.
                if (md5 != fileMd5)
                {
                    r = false;

                    ErrorReporter.GetInstance().ReportError("23DD5A21-7908-4C7A-B3D3-06A2106BC065");
                    // Stops at the first mismatch, so later files are not hashed and only one
                    // error is reported.
                    break;
                }
            }

            return r;
        }

        void FillLibraries()
        {
            if (HostHelpers.PlatformInfo.IsLinux() == true)
            {
                _libraries.Add("PELdUOI8yt47U68ouH14jkhzulc", GetLibraryPath("GuardantNetCoreApi.Debian.dll"));
                _libraries.Add("M+QOeNVipCSor4sl7a8sTvetVog", GetLibraryPath("libGrdApi64.so"));
            }
            else
            {
                _libraries.Add("ftuKdnGvx0TNO3E9pTerfGBlSp4", GetLibraryPath("GuardantDotNetApi.dll"));

                // Only the library matching the process bitness is listed, so every branch checks
                // two files.
                if (System.Environment.Is64BitProcess)
                {
                    _libraries.Add("LI723bBvu4ntjooGQtPZsdJfC0E", GetLibraryPath("GrdAPI64.DLL"));
                }
                else
                {
                    _libraries.Add("8wqqjG1ouFeR0A/dC0Zgb/UvIHE", GetLibraryPath("GrdAPI32.DLL"));
                }
            }
        }

        static string GetLibraryPath(string a)
        {
            return Path.Combine(AppServices.AppInfo.GetAppDirectory(), a);
        }
    }
}
