/*
 * String helpers for slash-terminated paths: GetParentPath("/a/b/") gives "/a/", and
 * MakeFullPath("/a/", "b") gives "/a/b/".
 */
using System;

namespace PELRORIO
{
    public class FTPFileController
    {
        public static string GetParentPath(string path)
        {
            return path.Substring(0, path.TrimEnd('/').LastIndexOf("/") + 1);
        }
        public static string MakeFullPath(string path, string name)
        {
            return path + name + "/";
        }
    }
}
