/*
 * Event arguments that carry one QCCInf record to handlers.
 */
using HHNew.Database.Model;
using System;

namespace HHNew 
{
    public class QCCEventArgs : EventArgs
    {
        public QCCInf qcc { get; set; }
    }
}
