/*
 * Writes Version.txt into the bundle folder, with one line per bundle file giving its relative
 * path, lowercase hex MD5 and byte size. BuildVersion is the entry point. It stores the optional
 * name list in static state that CreateUpdateTXT reads. With no list, every file under the folder
 * except Version.txt is hashed and the file is rewritten from scratch. With a list, only matching
 * bundles and their .manifest files are hashed, and their lines replace or extend the lines that
 * ReadVersionTXT loads from the existing file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Linq;
using System.Text;

namespace TorroNia
{
    /// <summary>
    /// 生成AB文件 的Version
    /// </summary>
    public static class ABVersion
    {
        /// <summary>
        /// Full path of Version.txt, set once by the static constructor from ABPath.
        /// </summary>
        public static string versionFilePath = string.Empty;

        /// <summary>
        /// Existing Version.txt lines used as the merge base in partial mode; ReadVersionTXT clears
        /// and refills it before each merge.
        /// </summary>
        private static List<string> versionLines = new List<string>();

        //包含在此List里面的AB需要进行版本替换
        private static List<string> abNameList;

        static string versionTxT = "Version.txt";

        static ABVersion()
        {
            versionFilePath = Path.Combine(ABPath.GetPath(), versionTxT);
        }

        /// <summary>
        /// 生成"Version.txt"，里面包含所有AB文件的MD5信息，用于游戏内对比是否需要更新文件
        /// </summary>
        public static void BuildVersion(List<string> abNameList = null)
        {
            // Empties Unity's local asset bundle cache before the version file is produced.
            Caching.ClearCache();

            // Kept in a static field because CreateUpdateTXT reads it; null selects a full rebuild
            // instead of a merge.
            ABVersion.abNameList = abNameList;

            CreateUpdateTXT();
        }

        /// <summary>
        /// 根据AB目录创建Version.txt
        /// </summary>
        private static void CreateUpdateTXT()
        {
            // The search includes subfolders, so Version.txt itself is returned too, which the
            // full-rebuild branch filters out.
            string[] files = Directory.GetFiles(ABPath.GetPath(), "*.*", SearchOption.AllDirectories);
            List<string> needUpdatePathList = new List<string>();

            bool isUpdate = false;
            if (abNameList == null)
            {
                // The version file itself is not one of the listed files.
                needUpdatePathList = files.Where(f => Path.GetFullPath(f) != Path.GetFullPath(versionFilePath)).ToList();
                isUpdate = false;
            }
            else
            {
                //需要能找到名字对应的路径
                foreach (var path in files)
                {
                    for (int i = 0; i < abNameList.Count; i++)
                    {
                        string ab_Name = abNameList[i].ToLower();
                        // The relative path is the text after the root prefix, compared
                        // case-sensitively with the lowercased name, so a listed "Main" matches
                        // the files "main" and "main.manifest".
                        string ab_PathCut = path.Substring(ABPath.GetPath().Length);
                        if (ab_Name == ab_PathCut || ab_Name + ".manifest" == ab_PathCut)
                        {
                            needUpdatePathList.Add(path);
                            // Stops at the first matching name, so a file is added once even when
                            // its name is listed twice.
                            break;
                        }
                    }
                }

                // Loads the current lines so entries for unlisted bundles survive the rewrite; a
                // missing file gives an empty base.
                ReadVersionTXT(versionFilePath);
                isUpdate = true;
            }

            StringBuilder sb = new StringBuilder();
            foreach (var item in needUpdatePathList)
            {
                int subIndex = 0;
                // If the file can't be read, the MD5 is empty and the size is 0, and the line is
                // still written.
                string md5 = BuildFileMd5(item, out subIndex);
                string path = item.Substring(ABPath.GetPath().Length);

                // Each line has the form relativePath:md5:size, for example "ui/main:<32 hex
                // chars>:<bytes>".
                string WriteLine = string.Format("{0}:{1}:{2}", path, md5, subIndex);

                //替换掉原有的行
                if (isUpdate)
                {
                    // With an empty base the scan below would never run, so the line is appended
                    // directly.
                    if (versionLines.Count == 0)
                    {
                        versionLines.Add(WriteLine);
                        continue;
                    }

                    // Scans by path, replacing the matching line or appending at the last index;
                    // an appended line is then visited, matches itself and ends the loop.
                    for (int i = 0; i < versionLines.Count; i++)
                    {
                        string[] abInfo = versionLines[i].Split(':');
                        string str_path = abInfo[0];
                        string str_md5 = abInfo[1];


                        if (str_path == path)
                        {
                            versionLines[i] = WriteLine;
                            break;
                        }
                        else
                        {
                            if(i == versionLines.Count - 1)
                            {
                                versionLines.Add(WriteLine);
                            }
                        }
                    }
                }
                else
                {
                    sb.AppendLine(WriteLine);
                }
            }

            //更新versionTXT
            if (isUpdate)
            {
                // In merge mode the builder holds only the merged list: old lines in their
                // original order, then new ones.
                foreach (var line in versionLines)
                {
                    sb.AppendLine(line);
                }
            }

            WriteTXT(versionFilePath, sb.ToString());
        }

        #region 对文件生成MD5

        /// <summary>
        /// 对文件生成MD5
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>MD5码</returns>
        static string BuildFileMd5(string filePath, out int size)
        {
            // These defaults are returned when opening or hashing throws; the error is only
            // logged.
            size = 0;
            string md5Value = string.Empty;
            try
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    MD5 md5 = MD5.Create();
                    byte[] md5Info = md5.ComputeHash(fs);
                    // BitConverter yields "AB-CD-…"; removing dashes and lowering gives 32
                    // lowercase hex characters.
                    md5Value = BitConverter.ToString(md5Info).Replace("-", "").ToLower();
                    size = (int)fs.Length;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }

            return md5Value;
        }

        #endregion

        #region TXT生成

        /// <summary>
        /// Creates the folder if needed, deletes any old file, then writes the content as UTF-16
        /// with a byte order mark.
        /// </summary>
        public static void WriteTXT(string path, string content)
        {
            string dictoryPath = Path.GetDirectoryName(path);
            if (!Directory.Exists(dictoryPath))
            {
                Directory.CreateDirectory(dictoryPath);
            }

            if (File.Exists(path))
            {
                File.Delete(path);
            }

            using (FileStream stream = File.Create(path))
            {
                // Write errors are logged and not rethrown, which can leave the new file empty.
                StreamWriter sw = new StreamWriter(stream, System.Text.Encoding.Unicode);
                try
                {
                    sw.Write(content);
                    sw.Close();
                    stream.Close();
                    stream.Dispose();
                }
                catch (IOException e)
                {
                    Debug.Log(e.Message);
                }
            }
        }

        private static void ReadVersionTXT(string path)
        {
            string dictoryPath = Path.GetDirectoryName(path);
            if (!Directory.Exists(dictoryPath))
            {
                Directory.CreateDirectory(dictoryPath);
            }

            // Cleared first so that a missing file leaves an empty base rather than the previous
            // call's lines.
            versionLines.Clear();
            if (File.Exists(path))
            {
                versionLines = File.ReadAllLines(path).ToList();
            }
        }

        #endregion
    }
}
