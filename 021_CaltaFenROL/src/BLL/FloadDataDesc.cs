/*
 * Wraps one dictionary of string keys to arbitrary values, which starts null.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.BLL
{
    public class FloadDataDesc
    {
        public Dictionary<string, Object> FloadData
        {
            get;
            set;
        }
    }
}
