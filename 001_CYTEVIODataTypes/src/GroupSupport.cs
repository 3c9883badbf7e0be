/*
 * Serializable holder for an array of Group entries; the array is null unless assigned.
 */
using System;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class GroupSupport
    {
        public Group[] Groups { get; set; }
    }
}
