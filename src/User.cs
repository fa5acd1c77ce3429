/*
 * Serializable record of an email, a password and three device strings.
 */
using System;

namespace Models
{
    [Serializable]
    public class User
    {
        public string email;
        public string password;
        public string device_id;
        public string device_os;
        public string device_name;
    }
}
