/*
 * Holds a sponsor, a selected name, a list of selectable names, height, distance and login
 * credentials, each with a default unless a constructor sets it. The constructors differ in which
 * values they set and in whether they copy the name list.
 */
using System.Collections.Generic;

namespace HHNew.Database.Model
{
    public class Radresponder
    {
        private string _radresponderSponsor = "Example Instruments";
        public string RadresponderSponsor
        {
            get { return _radresponderSponsor; }
            set { _radresponderSponsor = value; }
        }

        private string _radresponderName = "Testing/Training";
        public string RadresponderName
        {
            get { return _radresponderName; }
            set { _radresponderName = value; }
        }

        public double Height { get; set; }
        public double Distance { get; set; }

        private string _LoginID = "";
        public string LoginID
        {
            get { return _LoginID; }
            set { _LoginID = value; }
        }

        private string _Password = "";
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// These are the default choices, and the default name is one of them.
        /// </summary>
        private List<string> _radresponderNameList = new List<string>() { "Emergency Response", "Routine Monitoring", "Testing/Training" };
        public List<string> RadresponderNameList
        {
            get { return _radresponderNameList; }
            set { _radresponderNameList = value; }
        }
        public Radresponder() { }
        public Radresponder(string sponsor, List<string> nameList, string name)
        {
            this.RadresponderSponsor = sponsor;
            // ConvertAll with an identity function builds a new list holding the same strings, so
            // later changes to the caller's list do not reach this object. A null list throws
            // here.
            this.RadresponderNameList = nameList.ConvertAll(s => s);
            this.RadresponderName = name;
        }
        public Radresponder(string sponsor, List<string> nameList, string name, string loginID, string password)
        {
            this.RadresponderSponsor = sponsor;
            this.RadresponderNameList = nameList.ConvertAll(s => s);
            this.RadresponderName = name;
            this.LoginID = loginID;
            this.Password = password;
        }
        public Radresponder(string sponsor, List<string> nameList)
        {
            this.RadresponderSponsor = sponsor;
            // Unlike the other constructors, this one stores the caller's list itself, so both
            // sides share it.
            this.RadresponderNameList = nameList;
            // The name becomes empty here, not the field's default.
            this.RadresponderName = "";
        }
    }
}
