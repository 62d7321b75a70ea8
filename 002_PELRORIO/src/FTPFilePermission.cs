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

        public string ToNumberString()
        {
            return null;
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
