using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace com.ibm.team.process.ui.favorites.persistence
{
    /// <summary>
    /// Data structure class <c>FavNodeInfo</c>.
    /// <remarks>This <c>FavNodeInfo</c> maintains the Navigator Tree information.</remarks>
    /// </summary>  
    [XmlRoot(ElementName = "favnode")]
    public class FavNodeInfo
    {
        /// <summary>
        /// Folder or Node
        /// </summary> 
        [XmlAttribute(AttributeName = "nt")]
        public FavNodeType NodeType;
        /// <summary>
        /// Item(Node/Folder)
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name;
        /// <summary>
        /// Item type
        /// </summary>        
        [XmlAttribute(AttributeName = "dt")]
        public string DataType;
        /// <summary>
        /// Item Repo ID
        /// </summary>        
        [XmlAttribute(AttributeName = "repoid")]
        public string RepositoryId;
        /// <summary>
        /// Item ID
        /// </summary>        
        [XmlAttribute(AttributeName = "id")]
        public string ItemID;
        /// <summary>
        /// Item Owing PA id
        /// </summary>        
        [XmlAttribute(AttributeName = "pa")]
        public string OwningPA;
        /// <summary>
        /// Currently used by Adaptable objects to build proper url. In most cases the could be empty.
        /// </summary>        
        [XmlAttribute(AttributeName = "rurl")]
        public string RepoURL;
        /// <summary>
        /// Tag
        /// </summary>        
        [XmlAttribute(AttributeName = "tag")]
        public string Tag;
        /// <summary>
        /// Children item of this folder
        /// </summary>         
        [XmlArray(ElementName = "children"), XmlArrayItem(ElementName = "favnode")]
        public List<FavNodeInfo> Children;

        /// <summary>
        /// Constructor.
        /// </summary> 
        public FavNodeInfo()
        {
            // Every string starts empty instead of null, so a node read from XML without some
            // attributes still has usable values.
            Name = String.Empty;
            DataType = String.Empty;
            RepositoryId = String.Empty;
            ItemID = String.Empty;
            RepoURL = String.Empty;
            Tag = String.Empty;
            OwningPA = String.Empty;
            // Children is never null after construction, so AddChild and the loops in
            // PersistenceManager need no null check when the node was built here.
            Children = new List<FavNodeInfo>(0);
        }

        /// <summary>
        /// Called to add a child node in the current node
        /// </summary>
        public void AddChild(FavNodeInfo child)
        {
            this.Children.Add(child);
        }
    }
}
