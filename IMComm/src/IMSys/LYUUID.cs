using System;

namespace IMSys
{
    public static class LYUUID
    {
        /// <summary>
        /// A new random id such as "3f2b8c1e-9a4d-4c6b-8e1f-2a7d5c9b0e41", used for message ids
        /// and file names.
        /// </summary>
        public static string randomUUID()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
