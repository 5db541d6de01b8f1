/*
 * Attributes that attach a display-name string to a target. The localized variant adds no behavior
 * of its own and differs from the plain one only by its type.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Action_
{
    public class ActionGUIName : Attribute
    {
        private string svalue;

        public string Value
        {
            set { this.svalue = value; }
            get { return this.svalue; }
        }

        public ActionGUIName(string value)
        {
            this.svalue = value;
        }
    }

    public class ActionGUILocalizedName : ActionGUIName
    {
        public ActionGUILocalizedName(string value)
            : base(value)
        {

        }
    }
}
