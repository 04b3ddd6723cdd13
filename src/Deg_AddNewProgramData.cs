/*
 * Declares delegate signatures for callbacks over program items, elements, groups, program nodes
 * and cameras; nine of them return an int or bool result, seven return nothing.
 */
namespace Inspect_BLL
{
	using Inspect_Model;
	using CodeData;

	/// <summary>
	/// The item is passed by ref, so a handler can replace the caller's reference as well as report
	/// success through the bool.
	/// </summary>
	public delegate bool Deg_ConvertToItem(ref CProgramItem Item);
	public delegate void Deg_ShowStateInfo(CElement cElement);

	public delegate void Deg_UpdateGeo(CElement cElement, bool bRun);

	public delegate int Deg_ModifyElement(CProgNodeData cProg, enumElementOpenMode OpenMode, bool IsOnlyTree);

	public delegate int Deg_SetUpPcs(string sPcsName, string sNames);

	public delegate int Deg_SetElectordConfig(int nType, string scmdKey, string scmdValue);

	public delegate int Deg_SetPcsMatrixData(double[] dMatrixData);

	public delegate int Deg_OutputReport(string scmdKey, string scmdValue);

	public delegate void Del_AddGroup(string gName,bool isChange,bool bIsNew);
	public delegate void Del_SetGroupDisplay(string sGroupName, bool bShow);

	public delegate int Deg_AddProgNodeCmd(CProgNodeData cProg, string sName, bool bIsChange);

	/// <summary>
	/// A handler receives the node type, its name and its command list together in one call.
	/// </summary>
	public delegate void Deg_AddProg(enumProgNodeType eType, string sName, CCmdSingleList cmdList);

	public delegate bool Deg_SetProSingleParam(string sParam, enumProgNodeType eType);

	public delegate void Def_ClearDatas();

	public delegate void Deg_DisCamera(CCamera cCamera);

	public delegate int Deg_ModifyProgNodeCmd(CProgNodeData cProg, string sName);
}
