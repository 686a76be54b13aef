using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Tests
{
    // Lance bin/TALSALIA.exe sous Mono, comme ses utilisateurs, le programme WL sur l'entrée standard
    static class Programme
    {
        /// <summary>
        /// bin lies two levels above the test output folder.
        /// </summary>
        public static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "bin"));

        public static (string Sortie, string Erreurs, int Code) Lance(string sWL, string sBin = null, string sDossier = null, params string[] tabEnv)
        {
            var clInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(sBin ?? Bin, "TALSALIA.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
                WorkingDirectory = sDossier ?? Path.GetTempPath(),
            };
            // Lets Mono accept backslash paths and ignore file-name case.
            clInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            // tabEnv holds name and value pairs; an odd last entry is ignored.
            for (int i = 0; i + 1 < tabEnv.Length; i += 2)
                clInfo.EnvironmentVariables[tabEnv[i]] = tabEnv[i + 1];
            using (var clProcessus = Process.Start(clInfo))
            {
                // Both outputs are read asynchronously before input is written, so a full pipe
                // cannot block the child and the test together.
                var clSortie = clProcessus.StandardOutput.ReadToEndAsync();
                var clErreurs = clProcessus.StandardError.ReadToEndAsync();
                // UTF8Encoding(false) puts no byte order mark in front of the program.
                byte[] tabOctets = new UTF8Encoding(false).GetBytes(sWL);
                clProcessus.StandardInput.BaseStream.Write(tabOctets, 0, tabOctets.Length);
                clProcessus.StandardInput.Close();
                // Killed after 60 s. The second WaitForExit waits for the kill to finish before
                // ExitCode is read.
                if (!clProcessus.WaitForExit(60000))
                    clProcessus.Kill();
                clProcessus.WaitForExit();
                // Carriage returns are removed from standard output only.
                return (clSortie.Result.Replace("\r", ""), clErreurs.Result, clProcessus.ExitCode);
            }
        }

        // Les lignes de résultat, sans les pointeurs des objets
        public static string[] Lignes(string sWL, params string[] tabEnv)
        {
            var r = Lance(sWL, null, null, tabEnv);
            // Pointer addresses differ on each run, e.g. "= OBJET_NET:0x1f4" becomes "=
            // OBJET_NET".
            return Regex.Replace(r.Sortie, "OBJET_NET:0x[0-9a-f]+", "OBJET_NET").TrimEnd('\n').Split('\n');
        }
    }
}
