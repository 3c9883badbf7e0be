/*
 * Serializable wrapper around a single group name, with no JSON key mapping.
 */
using System;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class Group
    {
        public string Name { get; set; }
    }
}
