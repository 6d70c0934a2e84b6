/*
 * Stores an analytics event name and an ordered list of parameter objects that callers can add to
 * and read back as an array. Parameters come from the params constructor or from later
 * AddParameter calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pet
{
    [System.Serializable]
    public class AnalitycsEvent
    {
        public string eventName;
        private List<object> parameters = new List<object>();

        public AnalitycsEvent(string name)
        {
            eventName = name;
        }

        public AnalitycsEvent(string name, List<AnalitycsParameter> eventParameters)
        {
            eventName = name;
        }

        public AnalitycsEvent(string name, params object[] eventParameters)
        {
            eventName = name;

            for(int i = 0; i < eventParameters.Length;i++)
            {
                // Null arguments are dropped here, but AddParameter appends whatever it is given,
                // nulls included.
                if (eventParameters[i] != null)
                    parameters.Add(eventParameters[i]);
            }
        }

        public void AddParameter(object newParameter)
        {
            parameters.Add(newParameter);
        }

        public void AddParameter(params object[] newParameters)
        {
            for (int i = 0; i < newParameters.Length; i++)
            {
                parameters.Add(newParameters[i]);
            }
        }

        public object[] GetParameters()
        {
            // ToArray builds a new array, so changes to the returned array do not reach the stored
            // list.
            return parameters.ToArray();
        }
    }
}
