/*
 * Jingles holds the root JingleNode entries of a tree. A file node carries a path, and a folder
 * node carries child nodes.
 */
using System;
using Newtonsoft.Json;

namespace CYTEVIO.DataTypes
{
    [Serializable]
    public class Jingles
    {
        [JsonProperty("n")]
        public JingleNode[] Nodes { get; set; }
    }

    [Serializable]
    public class JingleNode
    {
        [JsonProperty("t")]
        public NodeType Type { get; set; }
        [JsonProperty("p")]
        public string Path { get; set; }// Only applicable for "File"-type
        [JsonProperty("n")]
        public string Name { get; set; }
        [JsonProperty("c")]
        public JingleNode[] Children { get; set; }// Only applicable for "Folder"-type

        /// <summary>
        /// Newtonsoft.Json writes this as an integer by default, so File is 0 and Folder is 1.
        /// Reordering the members changes the JSON.
        /// </summary>
        public enum NodeType
        {
            File,
            Folder
        }
    }
}
