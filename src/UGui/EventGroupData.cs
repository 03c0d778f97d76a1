/*
 * Plain holder for a named group of event IDs and the current position among them.
 */
#define _OUTPUT_LOG

using System.Collections.Generic;
using ZalviMex.NetworkData;

namespace UGui
{
    public class EventGroupData
    {
        public string Name;
		public List<string> EventIDs;
        public int CurEventIndex;
    }
}
