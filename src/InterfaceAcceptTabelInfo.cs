/*
 * Records one call received on an interface: which interface, the calling device's serial number,
 * when it happened and any error text, each behind a pass-through property. The visit time is a
 * string, so no date parsing happens here, and the class is internal to this assembly.
 */
using System;

namespace FaceServerManager
{
     class InterfaceAcceptTabelInfo
    {
        private Int32 id;

        public Int32 ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// InterfaceName
        /// </summary>
        private string interfacename;

        public string InterfaceName
        {
            get { return interfacename; }
            set { interfacename = value; }
        }

        /// <summary>
        /// DevSN
        /// </summary>
        private string devsn;

        public string DevSN
        {
            get { return devsn; }
            set { devsn = value; }
        }

        /// <summary>
        /// VisitTime
        /// </summary>
        private string visittime;

        public string VisitTime
        {
            get { return visittime; }
            set { visittime = value; }
        }

        /// <summary>
        /// ErrorMsg
        /// </summary>
        private string errormsg;

        public string ErrorMsg
        {
            get { return errormsg; }
            set { errormsg = value; }
        }
    }
}
