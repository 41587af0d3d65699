/*
 * Declares the contract every map layer implements, plus a three-valued visibility setting.
 * Callers use a layer to draw, to report extents, to select and edit features and entities, to
 * change its field schema, properties and projection, and to save. The interface holds no state,
 * so each implementation sets its own rules for call order.
 */
using System.Drawing.Imaging;
using System.Drawing;

namespace DORRELIO.WelveNia
{
	/// <summary>
	/// Values start at 1, so default(Visibilities), which is 0, matches no named member.
	/// </summary>
	public enum Visibilities{On = 1,Off = 2,VisibleAt=3}


	public interface TMLayer:IDrawable
	{
		void Clear();
		void Close();
		bool Save();
        void Import(TMLayer srcLayer, string[] fieldMap);
        void Import(TMLayer srcLayer, string[] fieldMap, bool combineDuplicateFtrs);

		string GetProperty(string tag);
		void SetProperty(string tag,string val);


		int FieldCount{get;}
		int GetFieldNumber(string fieldName);
		TMFieldDef GetFieldDef(int fieldNumber);
		TMFieldDef[] GetFieldDefs();
		bool AddFields(TMFieldDef[] defs);
		bool RemoveFields(TMFieldDef[] defs);
		bool ModifyFields(TMFieldDef[] oldDefs,TMFieldDef[] newDefs);

		string DataFormat{get;}
		object BaseObject{get;}

		void Draw(Graphics graph,TMView view,TMLayerAttributes atts);

		MRect GetExtents();
		/// <summary>
		/// The rectangle is passed by ref, so an implementation can overwrite the caller's value in
		/// place.
		/// </summary>
		void ExtExtents(ref MRect rect);

		/// <summary>
		/// Entities are addressed by long numbers, while features use int.
		/// </summary>
		TMEnt GetEntity(long entn);
		TMFtr GetFtr(int ftrn);
		TMFtr GetParent(TMEnt ent);
        TMProjection Projection { get; set; }
		
		TMFtrSet SelectFtrs(int[] FtrNums);
		
		string[] SelectDistinct(string fieldName);

		TMFtrSet SelectFtrs(string filter);
		TMFtrSet SelectAllFtrs();
		TMFtrSet SelectFtrs(TMEntSet ents);

		/// <summary>
		/// Because the feature is passed by ref, the call may replace the caller's variable, so
		/// reread it afterwards.
		/// </summary>
		bool UpdateFtr(ref TMFtr f);
		bool InsertFtr(ref TMFtr f);
		
		int DeleteFtrs(string filter);

		TMEntSet SelectEnts(TMFtr parent);
		/// <summary>
		/// The distance is passed by ref, so the call can both read the caller's value and
		/// overwrite it.
		/// </summary>
		TMEntSet SelectClosestEnts(MPoint pt,ref double distance,bool mustBeInAreas);
		TMEntSet SelectEnts(MRect filter);
		TMEntSet SelectEnts(MPoint pt,double radius);
		TMEntSet SelectEnts(TMFtrSet ftrs);

		bool UpdateEntity(ref TMEnt E);
		bool InsertEntity(ref TMEnt E,int FtrNum);
		int DeleteEntity(long entn);
	}
}
