// Stand-in for Jayrock.Json (not served): the members that the program calls. JSON text is
// written by Newtonsoft.Json.
using System.Collections;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace Jayrock.Json
{
    /// <summary>A JSON object: members in the order they were added.</summary>
    public class JsonObject : OrderedDictionary
    {
        /// <summary>Adds the member; a second value under the same name turns the member into an array.</summary>
        public void Accumulate(string name, object value)
        {
            if (!Contains(name))
            {
                Add(name, value);
                return;
            }
            JsonArray values = this[name] as JsonArray;
            if (values == null)
            {
                values = new JsonArray();
                values.Add(this[name]);
                this[name] = values;
            }
            values.Add(value);
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>A JSON array.</summary>
    public class JsonArray : ArrayList
    {
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
