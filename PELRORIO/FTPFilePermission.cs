using System;

namespace PELRORIO
{
    public class FTPFilePermission
    {
        //ftp서버에서 파일(폴더)에 대한 읽기, 쓰기, 수행권한임
        private String user;
        private String group;
        private String other;
        /// <summary>
        /// Used for NT entries, which carry no permissions; every part is empty.
        /// </summary>
        public FTPFilePermission()
        {
            user = "";
            group = "";
            other = "";
        }
        /// <summary>
        /// Expects the nine rwx characters that follow the type letter, for example "rwxr-xr-x";
        /// shorter input throws.
        /// </summary>
        public FTPFilePermission(string permission)
        {
            user = permission.Substring(0, 3);
            group = permission.Substring(3, 3);
            other = permission.Substring(6, 3);
        }

        /// <summary>
        /// The octal form that FTPClient.Chmod takes, one digit for each part with r = 4, w = 2 and
        /// x = 1; "rwxr-xr-x" gives "755".
        /// </summary>
        public string ToNumberString()
        {
            string number = "";
            foreach (string part in ToStringArray())
            {
                number += (part.IndexOf('r') >= 0 ? 4 : 0) + (part.IndexOf('w') >= 0 ? 2 : 0) + (part.IndexOf('x') >= 0 ? 1 : 0);
            }
            return number;
        }
        public override string ToString()
        {
            return user + group + other;
        }
        public string[] ToStringArray()
        {
            return new string[] { user, group, other };
        }
    }
}
