/*
 * Read-only view of one reward row copied from a list. Position 0 is the owner kind, 1 the id and
 * 2 the change value; a row with fewer than three values throws on access.
 */
using System.Collections.Generic;

namespace ZalviMex.NetworkData
{
    public class RewardInfo
    {
        private List<int> _data;

        public RewardInfo(List<int> inData)
        {
            _data = new List<int>(inData);
        }

        public E_OwnerKind Kind
        {
            get { return (E_OwnerKind)_data[0]; }
        }

        public int Id
        {
            get { return _data[1]; }
        }

        public int ChangeValue
        {
            get { return _data[2]; }
        }

    }

}
