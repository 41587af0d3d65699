/*
 * Groups a MapHeader, a list of LayerAttributes and the map file path. Clear, which the
 * constructor also runs, replaces all three with a new header, an empty list and an empty path.
 */
using System.Collections.Generic;

namespace DORRELIO.GarroRia.Core.Objects
{
    public class Map
    {
        #region Fields (3)

        private MapHeader _header;
        private IList<LayerAttributes> _layers;
        private string _mapFilePath;

        #endregion Fields

        #region Constructors (1)

        public Map()
        {
            Clear();
        }

        #endregion Constructors

        #region Methods (1)

        // Public Methods (1) 

        public void Clear()
        {
            // Clear creates new objects instead of resetting the old ones, so a header or list
            // taken from the map earlier keeps its contents but is no longer part of this map.
            _header = new MapHeader();
            _layers = new List<LayerAttributes>();
            _mapFilePath = string.Empty;
        }

        #endregion Methods

        #region Properties (3)

        // Public Properties (3) 

        public MapHeader Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public IList<LayerAttributes> Layers
        {
            // The setters store any reference, including null; Clear is what restores usable
            // defaults.
            get { return _layers; }
            set { _layers = value; }
        }

        public string MapFilePath
        {
            get { return _mapFilePath; }
            set { _mapFilePath = value; }
        }

        #endregion Properties
    }
}
