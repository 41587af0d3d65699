/*
 * Layer whose data comes from a shape file. Each file constructor stores the file name and a
 * starting projection, hands the layer to ShapeReader to fill its features and entities, and then
 * names the layer after the file name without its directory. Save sends the whole layer back
 * through ShapeWriter using the stored shape type. InsertEntity and UpdateEntity check entities
 * against the layer's shape type so that only matching kinds reach the base layer, and point
 * layers keep one point per feature. transferGeometry turns polyline and polygon parts from MPoint
 * arrays into LPoint arrays before they are stored.
 */
using System;
using System.IO;
using System.Drawing;

#pragma warning disable 159

namespace DORRELIO.WelveNia.TM4
{
	/// <summary>
	/// A layer whose data is read from and saved to a shape file.
	/// </summary>
	public class ShpLayer : TM4Layer
	{
		/// <summary>
		/// Chosen by the copy constructor and read by Save, InsertEntity and UpdateEntity; the
		/// file-reading constructors never assign it in this class.
		/// </summary>
		internal ShapeTypes m_shapeType;

		/// <summary>
		/// The feature type of the entities in this layer. Read-only.
		/// </summary>
		public ShapeTypes ShapeType { get { return m_shapeType; } }


		/// <summary>
		/// Copy constructor. Copies attributes and entities from <CODE>srcLayer</CODE>.
		/// </summary>
		/// <param name="srcLayer">Layer to copy</param>
		/// <param name="shapeType">Shape type of the new layer</param>
		public ShpLayer( TMLayer srcLayer, ShapeTypes shapeType )
		{
			// store the layer type
			m_shapeType = shapeType;

			// copy the attributes and entities of the source database
			constructPerTMLayer( srcLayer );
		}// ShpLayer

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fileName">Shape file name of the layer</param>
		public ShpLayer( string fileName )
		{
			// Kept so that Save can write back to the same path later.
			m_fileName = fileName;

			// This overload gets no source projection from the caller, so the layer starts with an
			// unknown one.
			m_projection = TMProjection.UnknownProjection();
			ShapeReader r = new ShapeReader();
			// Passing false keeps field names at full length instead of trimming them to 10
			// characters.
			r.Read( this, fileName, false );

			// Path.GetFileName drops the directory but keeps the extension, so a file at
			// maps\roads.shp names the layer roads.shp.
			SetProperty("DefaultAttributes.LayerName",Path.GetFileName(fileName));
		}// ShpLayer

		//加载SHP文件，可以选择是否截取属性字段名为10个字符，add on 20041027
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fileName">Shape file name of the layer</param>
		/// <param name="trimFieldLengths">If true everything has trim as length of 10 characters</param>
		public ShpLayer( String fileName, bool trimFieldLengths )
		{
			m_fileName = fileName;
			m_projection = TMProjection.UnknownProjection();

			ShapeReader r = new ShapeReader();
			// The caller decides whether field names are trimmed, unlike the single-argument
			// constructor.
			r.Read( this, fileName, trimFieldLengths );

			SetProperty( "DefaultAttributes.LayerName", Path.GetFileName( fileName ) );
		}// ShpLayer

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fileName">Shape file name of the layer</param>
		/// <param name="defaultSrcProjection">The projection to assume for the data</param>
		public ShpLayer( string fileName, TMProjection defaultSrcProjection )
		{
			m_fileName = fileName;
			// The data is assumed to be in the caller's projection instead of an unknown one.
			m_projection = defaultSrcProjection;

			ShapeReader r = new ShapeReader();
			r.Read( this, fileName, false );

			SetProperty( "DefaultAttributes.LayerName", Path.GetFileName( fileName ) );
		}// ShpLayer

		//加载SHP文件，可以选择是否截取属性字段名为10个字符，add on 20041027
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fileName">Shape file name of the layer</param>
		/// <param name="defaultSrcProjection">The projection to assume for the data</param>
		/// <param name="trimFieldLengths">If true everything is trimmed to be a maximum of 10 characters</param>
		public ShpLayer( string fileName, TMProjection defaultSrcProjection, bool trimFieldLengths )
		{
			m_fileName = fileName;
			m_projection = defaultSrcProjection;

			ShapeReader r = new ShapeReader();
			r.Read( this, fileName, trimFieldLengths );

			SetProperty( "DefaultAttributes.LayerName", Path.GetFileName( fileName ) );
		}// ShpLayer


		/// <summary>
		/// ShpLayer 保存
		/// </summary>
		/// <returns>true if the layer has a file name and was written; false otherwise</returns>
		public override bool Save()
		{
			// A null or empty name means there is no target file, so nothing is written and the
			// caller gets false.
			if( m_fileName != null && m_fileName.Length > 0 )
			{
				ShapeWriter sw = new ShapeWriter();
				// The layer is written with its stored shape type, so a layer built by the copy
				// constructor uses the type given there.
				sw.Write( this, m_shapeType, m_fileName );
				return true;
			}
			return false;
		}// Save


		/// <summary>
		/// Inserts the specified entity into the layer, 
		/// removing any features that are occupying the same space.
		/// </summary>
		/// <param name="E">Entity to be inserted</param>
		/// <param name="ftrNum">Feature to receive the entity</param>
		/// <returns>true if a new entity was created or a 
		/// feature's geometry was updated; false otherwise </returns>
		public override bool InsertEntity( ref TMEnt E, int ftrNum )
		{
			TMFtr F;
			TMEntSet eSet;

			// Each case only rejects entity kinds that don't fit the layer's shape; shape types
			// not listed here go straight to the base insert without a check.
			switch( m_shapeType )
			{
				case ShapeTypes.Point: case ShapeTypes.PointZ: case ShapeTypes.PointM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Symbol )
						return false;

					// it's a point. Insert it web-style. I need to make sure
					// that there is only one point ent per feature.
					F = GetFtr( ftrNum );

					// Every entity already attached to the target feature is deleted before the
					// new point is added, so a point feature ends up with at most one point
					// entity.
					eSet = SelectEnts( F );
					foreach( TMEnt oldPoint in eSet )
						// removes the entity from the layer, updates extents, 
						// and notifies all observers.
						DeleteEntity( oldPoint.EntNum );

					break;
				// Multipoint layers accept any number of point entities per feature, so nothing is
				// removed here.
				case ShapeTypes.MultiPoint: case ShapeTypes.MultiPointZ: case ShapeTypes.MultiPointM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Symbol )
						return false;

					break;
				case ShapeTypes.Polygon: case ShapeTypes.PolygonZ: case ShapeTypes.PolygonM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Area )
						return false;

					break;
				case ShapeTypes.Polyline: case ShapeTypes.PolylineZ: case ShapeTypes.PolylineM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Polyline )
						return false;
					break;
			}// switch

			// ready to insert
			return base.InsertEntity( ref E, ftrNum );
		}// InsertEntity

		/// <summary>
		/// 来自TM4Ent : transferGeometry
		/// </summary>
		/// <param name="E">Entity whose geometry is transferred</param>
		/// <param name="e">Record receiving the geometry</param>
		/// <returns>true if the geometry was transferred; false otherwise</returns>
		internal override bool transferGeometry( TMEnt E, ERecord e )
		{
			// Polylines are stored as 'H' records and polygons as 'Q' records, the letters that
			// TM4Layer reads; ERecord.IsIn and ExtExtents read both as an array with one LPoint
			// array per part.
			switch( E.EntType )
			{
				case EntTypes.Polyline:
					// A missing geometry, or one with no parts, returns false and leaves the
					// record untouched.
					if( E.Geometry == null || ( (object[])E.Geometry ).Length < 1 )
						return false;
					e.etype = 'H';
					e.geom = new object[ ( (object[])E.Geometry ).Length ];
					for( int part = 0; part < ( (object[])E.Geometry ).Length; part++ )
					{
						// Each part is an MPoint array whose points m2l converts one at a time,
						// keeping part and point order; a two-part line of 4 and 3 points becomes
						// geom holding LPoint arrays of length 4 and 3.
						MPoint[] M = (MPoint[])( (object[])E.Geometry )[part];
						LPoint[] L = new LPoint[M.Length];
						for( int pnt = 0; pnt < M.Length; pnt++ )
							L[pnt] = m2l( M[pnt] );
						e.geom[part] = L;
					}// for each part
					return true;
				case EntTypes.Area:
					if( E.Geometry == null || ( (object[])E.Geometry ).Length < 1 )
						return false;
					e.etype = 'Q';
					e.geom = new object[ ( (object[])E.Geometry ).Length ];
					for( int part = 0; part < ( (object[])E.Geometry ).Length; part++ )
					{
						MPoint[] M = (MPoint[])( (object[])E.Geometry )[part];
						LPoint[] L = new LPoint[M.Length];
						for( int pnt = 0; pnt < M.Length; pnt++ )
							L[pnt] = m2l( M[pnt] );
						e.geom[part] = L;
					}// for each part
					return true;
				default:
					// Other entity types, such as points, use the base conversion.
					return base.transferGeometry( E, e );
			}// switch EntType
		}// transferGeometry

		/// <summary>
		/// Updates the entity's geometry in the layer.
		/// </summary>
		/// <param name="E">Entity with new geometry</param>
		/// <returns>false if there is no entity with <CODE>E</CODE>'s 
		/// entity number in the layer, or if the entity types don't match; 
		/// true otherwise.</returns>
		public override bool UpdateEntity( ref TMEnt E )
		{
			// Applies the same shape checks as InsertEntity, but no other entities of the feature
			// are removed.
			switch( m_shapeType )
			{
				case ShapeTypes.Point: case ShapeTypes.PointZ: case ShapeTypes.PointM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Symbol )
						return false;
					break;
				case ShapeTypes.MultiPoint: case ShapeTypes.MultiPointZ: case ShapeTypes.MultiPointM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Symbol )
						return false;
					break;
				case ShapeTypes.Polygon: case ShapeTypes.PolygonZ: case ShapeTypes.PolygonM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Area )
						return false;
					break;
				case ShapeTypes.Polyline: case ShapeTypes.PolylineZ: case ShapeTypes.PolylineM:
					// Check to see if we are trying to insert a correct entity type.
					if( E.EntType != EntTypes.Polyline )
						return false;
					break;
			}// switch

			return base.UpdateEntity( ref E );
		}// UpdateEntity

		/// <summary>
		/// Describes the file format accessed by this database.
		/// </summary>
		/// <returns>"SHP"</returns>
		public override string DataFormat { get { return "SHP";} }
	}// class ShpLayer
}// namespace DORRELIO.WelveNia.TM4
