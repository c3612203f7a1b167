/*
 * Dictionary of request parameters that renders itself either as a query string or as a Unity
 * form; ApiHandler's Get and form Post use it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Network
{
    public class ParamList : Dictionary<string, object>
    {
        public ParamList() : base() { }

        public ParamList(IDictionary<string, object> dictionary) : base(dictionary) { }

        /// <summary>
        /// Joins pairs as key=value with "&amp;" and drops the final "&amp;" only when there is at
        /// least one pair. For example, a=1 and b=x give "a=1&amp;b=x", and an empty list gives "".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var keyValuePair in this)
            {
                builder.Append(string.Format("{0}={1}&", keyValuePair.Key, keyValuePair.Value));
            }

            if (Count > 0)
            {
                builder = builder.Remove(builder.Length - 1, 1);
            }

            return builder.ToString();
        }

        public WWWForm ToForm()
        {
            WWWForm form = new WWWForm();

            foreach (var keyValuePair in this)
            {
                // An array of ints expands into repeated fields under one key.
                if (keyValuePair.Value is int[])
                {
                    int[] numbers = keyValuePair.Value as int[];
                    for (int i = 0; i < numbers.Length; i++)
                    {
                        form.AddField(keyValuePair.Key, numbers[i]);
                    }
                }
                else if (keyValuePair.Value is int)
                {
                    form.AddField(keyValuePair.Key, (int)keyValuePair.Value);
                }
                else
                    form.AddField(keyValuePair.Key, keyValuePair.Value.ToString());
            }

            return form;
        }
    }
}
