/*
 * Holds the state of one inspection session: the element list, CAD data, coordinate-system
 * manager, program groups, base elements and report data. The constructor creates defaults and
 * publishes the PCS manager, a name-lookup delegate and an element factory into the static holders
 * CPublicHolder and CPubData, so code elsewhere reaches this workspace through them. Snapshots
 * come in through SetWorkSpace, which copies them, rebuilds the element list from the program
 * nodes and recounts element names. GetWorkSpaceData copies state back out. Operations that change
 * geometry or coordinate systems also record program nodes through delegates the host assigns.
 * FindEleBase and FindEle share one search cursor over cElements.
 */
using System;
using System.Collections.Generic;

using Inspect_Model;
using Inspect_DAL;

using ElementCalculate;
using ElementCalculate.Elements;
using CoordSystem;

using ReportOperate;
using ReportOperate.DataClass;

using EnvironmentConfig.Model;
using CodeData;

namespace Inspect_BLL
{
    /// <summary>
    /// One workspace per session; most methods read or change the properties below and call out
    /// through the delegate fields.
    /// </summary>
    public class CWorkSpace
    {
        /// <summary>
        /// Per-element-type settings (name prefix, name counter, minimum point count) that
        /// GetEleData reads; every type lookup in this class goes through it.
        /// </summary>
        public CEC_Environment EnvironmentConfig;
        /// <summary>
        /// The delegate fields below are assigned from outside. Only ClearReportData checks its
        /// delegate for null; the other methods call theirs directly, so these must be set before
        /// AddElement, LoadPcs, SavePcs, ClearReportData and the report or electrode commands run.
        /// </summary>
        public Deg_DisCamera phDisCamera;
        public Deg_AddProgNodeCmd fpAddProgNodeCmd;
        public Deg_ModifyProgNodeCmd fpModifyProgNodeCmd;
        public Deg_AddProg fpAddProg;
        public Deg_SetProSingleParam fpSetProSingleParam;
        public Def_ClearDatas fpClearDatas;
        public Deg_SetElectordConfig fpSetElectordConfig;
        public Deg_OutputReport fpOutputReport;
        public Deg_SetPcsMatrixData phSetPcsMatrixData;
        public Deg_SetUpPcs fpSetUpPcs;
        /// <summary>
        /// Set through SetServerFunction, which also copies it into CPublicHolder.
        /// </summary>
        public IServerFunction cServerFunction;
        public Deg_UpdateGeo fpUpdateGeo;

        //上次查找到的元素位置
        private int nFindIndex;

        /// <summary>
        /// The live elements, rebuilt by ReGenerateElements and searched by name in FindEleBase and
        /// FindEle.
        /// </summary>
        public CElementList cElements { get; set; }

        public CCadData CadData { get; set; }

        /// <summary>
        /// The constructor copies this instance into CPublicHolder.cPcsManage, which
        /// GetCurAttachData and CalMachinPara read. Assigning a different object here later would
        /// leave that holder pointing at the earlier one.
        /// </summary>
        public CPcs cPcsMange { get; set; }

        public CProgram cProgram { get; set; }

        /// <summary>
        /// When GetElementBase is called with isBaseEle true, it maps requested names through this
        /// list's GetEleName.
        /// </summary>
        public CDatamList baseEles { get; set; }

        public CReport_Data cReportData { get; set; }

        /// <summary>
        /// No property has an initializer, so each null check here holds in a new instance and
        /// creates a default. cPcsMange must be created before it is published on the next lines.
        /// </summary>
        public CWorkSpace()
        {
            if (null == CadData)
            {
                CadData = new CCadData();
            }
            if (null == cElements)
            {
                cElements = new CElementList();
            }
            if (null == cPcsMange)
            {
                cPcsMange = new CPcs();
            }
            CPublicHolder.cPcsManage = cPcsMange;
            // Makes GetElementBase the global way to resolve element names, so element code
            // outside this class resolves names against this workspace.
            CPublicHolder.fpGetElement = new CPublicHolder.Deg_GetElementBase(GetElementBase);
            // Each new workspace replaces the shared element factory that CreateNewGeo,
            // JudgeGeoType and GetElementBase use.
            CPubData.cEleFactory = new CElementFactory();
            if (null == this.EnvironmentConfig)
            {
                this.EnvironmentConfig = new CEC_Environment();
            }
            if (null == cProgram)
            {
                cProgram = new CProgram();
            }
            if (null == baseEles)
            {
                baseEles = new CDatamList();
            }
            if (null == cReportData)
            {
                cReportData = new CReport_Data();
            }
        }

        /// <summary>
        /// A null argument is ignored and keeps the previous server.
        /// </summary>
        public void SetServerFunction(IServerFunction server)
        {
            if (null != server)
            {
                cServerFunction = server;
                CPublicHolder.cServerFunction = server;
            }
        }

        /// <summary>
        /// Copies four parts of the state. The element list and report data are not included; the
        /// elements are rebuilt from the program groups when a snapshot is loaded.
        /// </summary>
        public CWorkSpaceData GetWorkSpaceData()
        {
            return new CWorkSpaceData
            {
                cBaseEles = baseEles.Copy(),
                cProGroupList = cProgram.cProGroupList.Copy(),
                cCadData = CadData.Copy(),
                cPcsManageData = cPcsMange.cPcsManageData.Copy()
            };
        }

        /// <summary>
        /// 根据程序节点重新生成元素列表
        /// </summary>
        public bool ReGenerateElements()
        {
            // Old positions become invalid once the list is rebuilt, so the search cursor goes
            // back to 0 together with the clear.
            cElements.Clear();
            nFindIndex = 0;
            for (int i = 0; i < cProgram.cProGroupList.Count; i++)
            {
                CProGroupBase group = cProgram.cProGroupList[i];
                if (group.cProgramNodes.Count > 0)
                {
                    for (int j = 0; j < group.cProgramNodes.Count; j++)
                    {
                        CProgNodeData node = group.cProgramNodes[j];
                        // Program nodes without an element are skipped and add nothing to the
                        // list.
                        if (null != node.cEle)
                        {
                            // Attaches the current per-type settings object, so later naming and
                            // counting for this element use the current environment.
                            node.cEle.cEcData = GetEleData(node.cEle.cPara.eType).cEC_Ele;
                            cElements.Add(node.cEle);
                        }
                    }
                }
            }
            // Always returns true.
            return true;
        }

        public bool SetPcsData(CWorkSpaceData workSpaceData)
        {
            // Replaces the PCS data with a copy, so later changes to the snapshot do not affect
            // the workspace.
            cPcsMange.cPcsManageData = workSpaceData.cPcsManageData.Copy();
            return true;
        }

        /// <summary>
        /// Each part of the snapshot that is null keeps the current value, except cPcsManageData,
        /// which is always copied. The program groups must be loaded before SetEleCount, because
        /// SetEleCount counts the cElements that ReGenerateElements just rebuilt. If the groups are
        /// null, the old elements are counted.
        /// </summary>
        public bool SetWorkSpace(CWorkSpaceData workSpaceData)
        {
            if (null != workSpaceData.cBaseEles)
            {
                baseEles = workSpaceData.cBaseEles.Copy();
            }
            if (null != workSpaceData.cProGroupList)
            {
                cProgram.cProGroupList = workSpaceData.cProGroupList.Copy();
                ReGenerateElements();
            }
            if (null != workSpaceData.cCadData)
            {
                CadData = workSpaceData.cCadData.Copy();
            }
            cPcsMange.cPcsManageData = workSpaceData.cPcsManageData.Copy();
            // SetEleCount only raises counters and never lowers them, so a counter already higher
            // than any loaded name stays as it is.
            SetEleCount();
            return true;
        }

        /// <summary>
        /// 保存报告数据
        /// </summary>
        public void IserOtherData(string FolderPath, string sProFolName, string Folder)
        {
            if (string.IsNullOrEmpty(FolderPath) || string.IsNullOrEmpty(sProFolName) || string.IsNullOrEmpty(Folder))
            {
                return;
            }
            if (null != cReportData)
            {
                string sProjectFile = FolderPath + "\\" + sProFolName + "\\" + Folder + "_Project.pro";
                CWorkSpaceData.WritePrivateProfileString("FilePath", "Report", Folder + "_Report.rep", sProjectFile);
                cReportData.SaveFile(FolderPath + "\\" + sProFolName, Folder);
                // The FolderPath parameter is reused for a backup copy under the application
                // directory. The parameterless IserOpenOtherData and the fallback in the other
                // overload read this backup.
                FolderPath = AppDomain.CurrentDomain.BaseDirectory + "\\TempFolder\\ReportTitle_Report.rep";
                cReportData.SaveBackUpFile(FolderPath);
            }
        }

        /// <summary>
        /// 打开报告数据
        /// </summary>
        public bool IserOpenOtherData(string FolderPath, string sFolderName, string Folder, string ReportFileName, ref string sinfo)
        {
            if (string.IsNullOrEmpty(FolderPath) || string.IsNullOrEmpty(sFolderName) || string.IsNullOrEmpty(Folder) || string.IsNullOrEmpty(ReportFileName))
            {
                return false;
            }
            bool bResult = true;
            if ("" != ReportFileName)
            {
                CReport_Data reportData = cReportData.OpenFile(FolderPath + "\\" + sFolderName, Folder, ref sinfo);
                if (null == reportData)
                {
                    FolderPath = AppDomain.CurrentDomain.BaseDirectory + "\\TempFolder";
                    Folder = "ReportTitle";
                    reportData = cReportData.OpenFile(FolderPath, Folder, ref sinfo);
                    if (null == reportData)
                    {
                        // Only on total failure is the field replaced by a new object, so code
                        // still holding the old instance no longer sees the workspace's report.
                        cReportData = new CReport_Data();
                        bResult = false;
                    }
                    else
                    {
                        reportData.CopyTo(cReportData);
                    }
                }
                else
                {
                    reportData.CopyTo(cReportData);
                }
            }
            return bResult;
        }

        /// <summary>
        /// 打开备份的报告数据
        /// </summary>
        public bool IserOpenOtherData()
        {
            string sBackUpFile = AppDomain.CurrentDomain.BaseDirectory + "\\TempFolder\\ReportTitle_Report.rep";
            bool bResult = true;
            string sInfo = "";
            CReport_Data reportData = cReportData.OpenBackUpFile(sBackUpFile, ref sInfo);
            if (null == reportData)
            {
                cReportData = new CReport_Data();
                bResult = false;
            }
            else
            {
                reportData.CopyTo(cReportData);
            }
            return bResult;
        }

        /// <summary>
        /// 获取元素的投影平面数据
        /// </summary>
        public int GetCurAttachData(CElement cEle, bool bAct = true)
        {
            if (null == cEle)
            {
                return -1;
            }
            if (enumEleContructType.Construct == cEle.cCreateData.eContructType || enumEleContructType.Measure == cEle.cCreateData.eContructType)
            {
                if (cEle.cCreateData.cAttPlaneData.eMode != enumAttachVectorMode.None)
                {
                    string sPlaneName = cEle.cCreateData.cAttPlaneData.sPlaneName;
                    if (sPlaneName == "XY")
                    {
                        cEle.cCreateData.cAttPlaneData.cActPnt.SetData(new CPnt(0d, 0d, 0d));
                        cEle.cCreateData.cAttPlaneData.cNorPnt.SetData(new CPnt(0d, 0d, 0d));
                        cEle.cCreateData.cAttPlaneData.cActVec.SetData(new CVec(0d, 0d, 1d, true));
                        cEle.cCreateData.cAttPlaneData.cNorVec.SetData(new CVec(0d, 0d, 1d, true));
                    }
                    else if (sPlaneName == "XZ")
                    {
                        cEle.cCreateData.cAttPlaneData.cActPnt.SetData(new CPnt(0d, 0d, 0d));
                        cEle.cCreateData.cAttPlaneData.cNorPnt.SetData(new CPnt(0d, 0d, 0d));
                        cEle.cCreateData.cAttPlaneData.cActVec.SetData(new CVec(0d, 1d, 0d, true));
                        cEle.cCreateData.cAttPlaneData.cNorVec.SetData(new CVec(0d, 1d, 0d, true));
                    }
                    else if (sPlaneName == "YZ")
                    {
                        cEle.cCreateData.cAttPlaneData.cActPnt.SetData(new CPnt(0d, 0d, 0d));
                        cEle.cCreateData.cAttPlaneData.cNorPnt.SetData(new CPnt(0d, 0d, 0d));
                        cEle.cCreateData.cAttPlaneData.cActVec.SetData(new CVec(1d, 0d, 0d, true));
                        cEle.cCreateData.cAttPlaneData.cNorVec.SetData(new CVec(1d, 0d, 0d, true));
                    }
                    else
                    {
                        CNormalGeometory geo = FindEle(sPlaneName);
                        if (null == geo)
                        {
                            // Setting the mode to None makes later calls skip this element instead
                            // of failing again on the same missing name.
                            cEle.cCreateData.cAttPlaneData.eMode = enumAttachVectorMode.None;
                            return -1;
                        }
                        // Fills the attach data from the found geometry, using the PCS manager
                        // published in the constructor.
                        cEle.cCreateData.cAttPlaneData.SetDataByGeo(CPublicHolder.cPcsManage, geo);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// 清除报告数据
        /// </summary>
        public void ClearReportData()
        {
            // Does nothing at all, not even record a node, when no clear delegate has been set.
            if (null == fpClearDatas)
            {
                return;
            }
            fpClearDatas();
            // A clear done by hand is recorded as a CLEAR-RESULT program node. While a program
            // runs or parameters are being set, nothing is recorded, so replaying a program does
            // not add a duplicate node.
            if (!CPubData.bRuning && !CPubData.IsSettingProParams)
            {
                List<string> paraList = new List<string>();
                paraList.Add("CLEAR-RESULT");
                CCmdSingleList cmdList = new CCmdSingleList();
                cmdList.Add(new CCmdSingleData(eMsKey.CLEAR_RESULT, paraList));
                fpAddProg(enumProgNodeType.ClearResult, "", cmdList);
            }
        }

        public void ResetEleCount()
        {
            // Walks the type values 0 through 50 and sets each configured type's name counter to
            // zero. Types without settings are skipped.
            for (enumEleType eType = 0; (int)eType < 51; eType++)
            {
                CEC_EnvDataBase envData;
                this.EnvironmentConfig.celeParam.GetEleData(eType, out envData);
                if (null != envData)
                {
                    envData.cEC_Ele.nCount = 0L;
                }
            }
        }

        /// <summary>
        /// 根据已有元素名称更新元素计数
        /// </summary>
        public void SetEleCount()
        {
            // For each element whose name contains its type's prefix, the part after the prefix is
            // parsed and the counter is raised to that index plus one. With prefix "Pnt" and
            // counter 3, the name "Pnt7" makes the counter 8; a later "Pnt2" leaves it at 8.
            for (int i = 0; i < cElements.Count; i++)
            {
                string sName = cElements[i].cPara.sName;
                CEC_EnvDataBase envData;
                this.EnvironmentConfig.celeParam.GetEleData(cElements[i].cPara.eType, out envData);
                string sPrefix = envData.cEC_Ele.sNamePrefix;
                if (-1 != sName.IndexOf(sPrefix))
                {
                    int nIndex = CPubData.ToInt(sName.Remove(0, sPrefix.Length));
                    if (envData.cEC_Ele.nCount <= nIndex)
                    {
                        envData.cEC_Ele.nCount = nIndex + 1;
                    }
                }
            }
        }

        /// <summary>
        /// The same rule applied to one name with settings the caller supplies. Returns 0 only when
        /// the counter was raised, and -1 when the prefix is absent or the counter is already above
        /// the index.
        /// </summary>
        public int SetSingleElementTypeCount(enumEleType eleType, string sEleName, CEC_EnvDataBase eleData)
        {
            if (-1 != sEleName.IndexOf(eleData.cEC_Ele.sNamePrefix))
            {
                int nIndex = CPubData.ToInt(sEleName.Remove(0, eleData.cEC_Ele.sNamePrefix.Length));
                if (eleData.cEC_Ele.nCount <= nIndex)
                {
                    eleData.cEC_Ele.nCount = nIndex + 1;
                    return 0;
                }
            }
            return -1;
        }

        public CResultData GetResultData()
        {
            // An empty list gives null, not an empty result, so callers must check for null.
            int nCount = cElements.Count;
            if (nCount <= 0)
            {
                return null;
            }
            CResultData resultData = new CResultData();
            for (int i = 0; i < nCount; i++)
            {
                // Adds each element's cData object itself, in list order.
                resultData.cDatas.Add(cElements[i].cData);
            }
            return resultData;
        }

        public CEC_EnvDataBase GetEleData(enumEleType eType)
        {
            CEC_EnvDataBase envData;
            // A lookup count below 1 means the type has no settings; the method then returns null.
            if (this.EnvironmentConfig.celeParam.GetEleData(eType, out envData) < 1)
            {
                return null;
            }
            return envData;
        }

        /// <summary>
        /// Copies the configured default PCS settings into sys. Returns false when no PCS type is
        /// configured.
        /// </summary>
        public bool CreateNewPCS(ref CCoordSystem sys)
        {
            CEC_EnvDataBase envData = GetEleData(enumEleType.PCS);
            if (null == envData)
            {
                return false;
            }
            (envData as CEC_EnvPCS).CopyToPCS(sys);
            return true;
        }

        public bool GetNewPCSName(ref string sPcsName)
        {
            CEC_EnvDataBase envData = GetEleData(enumEleType.PCS);
            if (null == envData)
            {
                return false;
            }
            // The new name comes from the PCS type's settings through GetEleName.
            sPcsName = envData.GetEleName();
            return true;
        }

        /// <summary>
        /// eType selects the settings, while cType and sContruct select the class the factory
        /// builds, so the two must agree. Returns null if either the settings or the factory result
        /// is missing.
        /// </summary>
        public CElement CreateNewGeo(enumEleType eType, string cType, string sContruct)
        {
            CElement newEle = null;
            CEC_EnvDataBase envData = GetEleData(eType);
            if (null == envData)
            {
                return null;
            }
            newEle = CPubData.cEleFactory.CreateElement(cType, sContruct);
            if (null == newEle)
            {
                return null;
            }
            envData.CopyPublicDataTo(newEle);
            return newEle;
        }

        /// <summary>
        /// 根据测量点判断元素类型
        /// </summary>
        public enumEleType JudgeGeoType()
        {
            enumEleType eType = enumEleType.Un;
            CElement ele = CPubData.cEleFactory.CreateElement(enumEleType.Un.ToString(), enumEleContructType.Measure.ToString());
            if (null != ele)
            {
                ele.cCreateData.cMeaPointList.ClearAll();
                ele.cCreateData.cMeaPointList = CPublicHolder.cMeaPointList.Copy();
                int nResult = ele.Build();
                if (nResult == 0)
                {
                    eType = (ele as CUn).UnData().eEleType;
                }
            }
            return eType;
        }

        /// <summary>
        /// Outside a program run, an element with the same name is replaced (result 1) or the new
        /// one is added (result 0). A program node is then created and passed to fpAddProgNodeCmd,
        /// the type's name counter is advanced, and the display is updated as a new element. During
        /// a run, only the display update happens, with the flag true. Returns -1 if no program
        /// node could be created, or the delegate's negative result; on these early returns the
        /// element stays in cElements and the measured points are not cleared.
        /// </summary>
        public int AddElement(CElement cEle, bool bClearPnt = true)
        {
            int nResult = 0;
            CProgNodeData progNode = null;
            if (!CPubData.bRuning)
            {
                CElement oldEle = FindEleBase(cEle.cPara.sName);
                if (null != oldEle)
                {
                    nResult = 1;
                    cElements.Remove(oldEle);
                }
                if (null == cEle.cEcData)
                {
                    // An element built without settings receives its type's settings here, so
                    // ChechIncIndex below can advance that type's counter.
                    cEle.cEcData = GetEleData(cEle.cPara.eType).cEC_Ele;
                }
                cElements.Add(cEle);
                progNode = cEle.CreateProgram();
                if (null == progNode)
                {
                    return -1;
                }
                int nAdd = fpAddProgNodeCmd(progNode, progNode.Name, false);
                if (nAdd < 0)
                {
                    return nAdd;
                }
                if (null != cEle.cEcData)
                {
                    cEle.cEcData.ChechIncIndex(cEle.cPara.sName);
                }
                fpUpdateGeo(cEle, false);
            }
            else
            {
                fpUpdateGeo(cEle, true);
            }
            // Clearing the shared measured points lets the next measurement start empty; callers
            // that want to keep them pass false.
            if (bClearPnt)
            {
                CPublicHolder.ClearMeasuredPoint();
            }
            return nResult;
        }

        /// <summary>
        /// A negative Build result returns false and adds nothing. The result of AddElement is not
        /// checked, so true is returned even if recording the program node failed.
        /// </summary>
        public bool RunBuildElement(CElement cEle)
        {
            if (cEle.Build() < 0)
            {
                return false;
            }
            AddElement(cEle, true);
            return true;
        }

        /// <summary>
        /// 根据名称获取元素列表
        /// </summary>
        public bool GetElementBase(bool isBaseEle, List<string> NameList, CElementList EleList)
        {
            EleList.Clear();
            CElement ele = null;
            string sName = "";
            for (int i = 0; i < NameList.Count; i++)
            {
                if ("" == NameList[i])
                {
                    continue;
                }
                if (enumProjection.None.ToString() == NameList[i])
                {
                    continue;
                }
                sName = NameList[i];
                if (isBaseEle)
                {
                    // The XY, YZ and XZ checks below apply to the mapped name, not to the
                    // requested one.
                    sName = baseEles.GetEleName(NameList[i]);
                }
                if (enumProjection.XY.ToString() == sName)
                {
                    ele = CPubData.cEleFactory.CreateElement(enumEleType.Plane.ToString(), enumEleContructType.Measure.ToString());
                    ele.cData.NormGeo().X.dActualValue = 0d;
                    ele.cData.NormGeo().Y.dActualValue = 0d;
                    ele.cData.NormGeo().Z.dActualValue = 0d;
                    ele.cData.NormGeo().I.dActualValue = 0d;
                    ele.cData.NormGeo().J.dActualValue = 0d;
                    ele.cData.NormGeo().K.dActualValue = 1d;
                }
                else if (enumProjection.YZ.ToString() == sName)
                {
                    ele = CPubData.cEleFactory.CreateElement(enumEleType.Plane.ToString(), enumEleContructType.Measure.ToString());
                    ele.cData.NormGeo().X.dActualValue = 0d;
                    ele.cData.NormGeo().Y.dActualValue = 0d;
                    ele.cData.NormGeo().Z.dActualValue = 0d;
                    ele.cData.NormGeo().I.dActualValue = 1d;
                    ele.cData.NormGeo().J.dActualValue = 0d;
                    ele.cData.NormGeo().K.dActualValue = 0d;
                }
                else if (enumProjection.XZ.ToString() == sName)
                {
                    ele = CPubData.cEleFactory.CreateElement(enumEleType.Plane.ToString(), enumEleContructType.Measure.ToString());
                    ele.cData.NormGeo().X.dActualValue = 0d;
                    ele.cData.NormGeo().Y.dActualValue = 0d;
                    ele.cData.NormGeo().Z.dActualValue = 0d;
                    ele.cData.NormGeo().I.dActualValue = 0d;
                    ele.cData.NormGeo().J.dActualValue = 1d;
                    ele.cData.NormGeo().K.dActualValue = 0d;
                }
                else
                {
                    ele = FindEleBase(sName);
                }
                if (null == ele)
                {
                    CPubData.fpShowException(new CExceptionBase(enumExcType.Error, sName + " 元素未找到!", ""));
                    return false;
                }
                EleList.Add(ele);
                ele = null;
                sName = "";
            }
            return true;
        }

        /// <summary>
        /// 按名称查找元素，从上次找到的位置开始
        /// </summary>
        public CElement FindEleBase(string Name)
        {
            CElement findEle = null;
            int nCount = cElements.Count;
            int nStart = nFindIndex;
            int nEnd = -1;
            if (nStart <= 0 || nStart >= nCount - 1)
            {
                nStart = 0;
                nFindIndex = 0;
            }
            else
            {
                nEnd = nFindIndex;
            }
            for (int i = nStart; i < nCount; i++)
            {
                if (cElements[i].cPara.sName == Name)
                {
                    findEle = cElements[i];
                    nFindIndex = i;
                    break;
                }
            }
            // nEnd is above 0 only when the first pass started in the middle of the list, so only
            // then is the front part searched.
            if (null == findEle && nEnd > 0)
            {
                for (int i = 0; i < nEnd; i++)
                {
                    if (cElements[i].cPara.sName == Name)
                    {
                        findEle = cElements[i];
                        nFindIndex = i;
                        break;
                    }
                }
            }
            return findEle;
        }

        /// <summary>
        /// Uses the same starting rule as FindEleBase, but any hit sets the cursor back to 0, and
        /// the second pass covers the whole list. Returns the found element's normal geometry, or
        /// null if the name is not found.
        /// </summary>
        public CNormalGeometory FindEle(string Name)
        {
            CElement findEle = null;
            int nCount = cElements.Count;
            int nStart = nFindIndex;
            int nEnd = -1;
            if (nStart <= 0 || nStart >= nCount - 1)
            {
                nStart = 0;
                nFindIndex = 0;
            }
            else
            {
                nEnd = nFindIndex;
            }
            for (int i = nStart; i < nCount; i++)
            {
                if (cElements[i].cPara.sName == Name)
                {
                    findEle = cElements[i];
                    nFindIndex = 0;
                    break;
                }
            }
            if (null == findEle && nEnd > 0)
            {
                for (int i = 0; i < nCount; i++)
                {
                    if (cElements[i].cPara.sName == Name)
                    {
                        findEle = cElements[i];
                        nFindIndex = 0;
                        break;
                    }
                }
            }
            if (null == findEle)
            {
                return null;
            }
            return findEle.cData.NormGeo();
        }

        public void ClearWorkspace(bool bResetPcs, bool bResetCad)
        {
            // Always clears the elements, the cursor, the base elements and the report. CAD and
            // PCS data are reset only when their flags are set. The program groups are left
            // unchanged.
            cElements.Clear();
            nFindIndex = 0;
            baseEles.Clear();
            if (bResetCad)
            {
                CadData.ReSet();
            }
            if (bResetPcs)
            {
                cPcsMange.cPcsManageData.Reset();
            }
            cReportData.Init();
        }

        /// <summary>
        /// 调用坐标系
        /// </summary>
        public int LoadPcs(string sPcsName, enumPcsType eType = enumPcsType.Act)
        {
            sPcsName = sPcsName.Trim();
            bool bLoad = false;
            if (CPubData.sMachinePCS == sPcsName)
            {
                bLoad = cPcsMange.cPcsManageData.LoadPcs(sPcsName, enumPcsType.Act);
                cPcsMange.cPcsManageData.LoadPcs(sPcsName, enumPcsType.Nor);
            }
            else
            {
                bLoad = cPcsMange.cPcsManageData.LoadPcs(sPcsName, eType);
            }
            if (eType == enumPcsType.Act)
            {
                double[] matrix = new double[12];
                cPcsMange.cPcsManageData.cActPcs.cSysData.cMatrix.GetData(ref matrix);
                phSetPcsMatrixData(matrix);
            }
            if (!bLoad)
            {
                return -1;
            }
            if (!CPubData.bRuning && !CPubData.IsSettingProParams)
            {
                List<string> paraList = new List<string>();
                paraList.Add(sPcsName);
                CCmdSingleList cmdList = new CCmdSingleList();
                cmdList.Add(new CCmdSingleData(eMsKey.LOAD_PCS, paraList));
                fpAddProg(enumProgNodeType.Pcs, "", cmdList);
            }
            fpSetProSingleParam(sPcsName, enumProgNodeType.Pcs);
            return 0;
        }

        /// <summary>
        /// 保存坐标系
        /// </summary>
        public int SavePcs(string sPcsName, string oldName, CProgNodeData cProg, enumPcsType eType = enumPcsType.Act)
        {
            sPcsName = sPcsName.Trim();
            string sResult = "";
            CEC_EnvDataBase envData;
            if (CPubData.sMachinePCS != sPcsName)
            {
                sResult = cPcsMange.cPcsManageData.SavePcs(sPcsName, oldName, true, enumPcsType.Act);
                if (eType == enumPcsType.Act)
                {
                    double[] matrix = new double[12];
                    cPcsMange.cPcsManageData.cActPcs.cSysData.cMatrix.GetData(ref matrix);
                    phSetPcsMatrixData(matrix);
                }
            }
            else
            {
                return -1;
            }
            sResult = sResult.Trim();
            if (sResult.Length <= 0)
            {
                return -1;
            }
            if (!CPubData.bRuning)
            {
                if (null == cProg)
                {
                    cProg = new CProgNodeData();
                    cProg.Cmds.Clear();
                }
                cProg.Cmds.Add(new CCmdData(sResult, eMsKey.SAVE_PCS));
                cProg.eNodeType = enumProgNodeType.Pcs;
                cProg.Name = sPcsName;
                fpAddProgNodeCmd(cProg, oldName, false);
            }
            if (!fpSetProSingleParam(sPcsName, enumProgNodeType.Pcs))
            {
                return -1;
            }
            envData = GetEleData(enumEleType.PCS);
            envData.cEC_Ele.nCount = envData.cEC_Ele.nCount + 1L;
            return 0;
        }

        /// <summary>
        /// Reads the minimum point count from the type's settings and always returns true.
        /// </summary>
        public bool getGeoMinPntNums(enumEleType eleType, ref int nNum)
        {
            nNum = GetEleData(eleType).cEC_Ele.nMinPntNum;
            return true;
        }

        /// <summary>
        /// 由三个元素建立坐标系
        /// </summary>
        public int SetupPcs(CElementList cElementList, double dHeight, string sPcsName)
        {
            string sInfo = "";
            CProgNodeData progNode = new CProgNodeData();
            CCmdData cmdSpaceAxis = new CCmdData();
            CCmdData cmdOffsetZ = new CCmdData();
            CCmdData cmdPlaneAxis = new CCmdData();
            CCmdData cmdOffsetY = new CCmdData();
            CCmdData cmdOffsetX = new CCmdData();
            cPcsMange.cPcsManageData.DefineSpaceAxis(enumPcsType.Act, ((CSpecialGeometory)cElementList[0].cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), enumAxis.ZPlus, ref cmdSpaceAxis, ref sInfo, false);
            bool[] offsetZ = new bool[] { false, false, true };
            cPcsMange.cPcsManageData.Offset_ByGeo(enumPcsType.Act, ((CSpecialGeometory)cElementList[0].cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), offsetZ, ref cmdOffsetZ, ref sInfo);
            cPcsMange.cPcsManageData.DefinePlaneAxis(enumPcsType.Act, ((CSpecialGeometory)cElementList[1].cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), enumAxis.XMinus, ref cmdPlaneAxis, ref sInfo, false);
            bool[] offsetY = new bool[] { false, true, false };
            cPcsMange.cPcsManageData.Offset_ByGeo(enumPcsType.Act, ((CSpecialGeometory)cElementList[1].cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), offsetY, ref cmdOffsetY, ref sInfo);
            bool[] offsetX = new bool[] { true, false, false };
            cPcsMange.cPcsManageData.Offset_ByGeo(enumPcsType.Act, ((CSpecialGeometory)cElementList[2].cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), offsetX, ref cmdOffsetX, ref sInfo);
            // The command text reads CAL-MACHIN-PARA("X=XPlus","<name of element 0>"), which
            // matches the only key that CalMachinPara handles.
            CCmdData cmdMachinPara = new CCmdData(string.Format("CAL-MACHIN-PARA(\"{0}\",\"{1}\")", "X=XPlus", cElementList[0].cPara.sName), eMsKey.CAL_MACHIN_PARA);
            progNode.Cmds.Add(cmdSpaceAxis);
            progNode.Cmds.Add(cmdOffsetZ);
            progNode.Cmds.Add(cmdPlaneAxis);
            progNode.Cmds.Add(cmdOffsetY);
            progNode.Cmds.Add(cmdOffsetX);
            progNode.Cmds.Add(cmdMachinPara);
            SavePcs(sPcsName, sPcsName, progNode, enumPcsType.Act);
            return 0;
        }

        /// <summary>
        /// A single plane sets the X+ space axis and the X origin. The result is saved and recorded
        /// under sPcsName, and 0 is returned whatever SavePcs reports.
        /// </summary>
        public int SetupStepPcs(CElement cPlane, string sPcsName)
        {
            string sInfo = "";
            CProgNodeData progNode = new CProgNodeData();
            CCmdData cmdSpaceAxis = new CCmdData();
            CCmdData cmdOffsetX = new CCmdData();
            cPcsMange.cPcsManageData.DefineSpaceAxis(enumPcsType.Act, ((CSpecialGeometory)cPlane.cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), enumAxis.XPlus, ref cmdSpaceAxis, ref sInfo, false);
            bool[] offsetX = new bool[] { true, false, false };
            cPcsMange.cPcsManageData.Offset_ByGeo(enumPcsType.Act, ((CSpecialGeometory)cPlane.cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), offsetX, ref cmdOffsetX, ref sInfo);
            progNode.Cmds.Add(cmdSpaceAxis);
            progNode.Cmds.Add(cmdOffsetX);
            SavePcs(sPcsName, sPcsName, progNode, enumPcsType.Act);
            return 0;
        }

        /// <summary>
        /// Passes the work to the host through fpSetUpPcs and returns its result.
        /// </summary>
        public int SetupPcs(string sPcsName, string sNames)
        {
            return fpSetUpPcs(sPcsName, sNames);
        }

        /// <summary>
        /// 根据元素位置调整机床方向
        /// </summary>
        public int CalMachinPara(string sKey, string sValue)
        {
            if ("X=XPlus" == sKey)
            {
                CNormalGeometory geo = cElements.FindGeoData(sValue);
                if (null == geo)
                {
                    return -1;
                }
                string sInfo = "";
                double dX = 0d;
                double dY = 0d;
                double dZ = 0d;
                geo.GetCurXYZ(CPublicHolder.cPcsManage, ref dX, ref dY, ref dZ);
                if (dX < CPubData.dZero)
                {
                    CCmdData cmdRotation = new CCmdData();
                    cPcsMange.cPcsManageData.PlaneRotation(enumPcsType.Act, enumAxis.ZPlus, -180d, ref cmdRotation, ref sInfo);
                    geo.GetCurXYZ(CPublicHolder.cPcsManage, ref dX, ref dY, ref dZ);
                    if (dX < CPubData.dZero)
                    {
                        return -1;
                    }
                    return 0;
                }
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Same steps as SetupStepPcs, but the plane sets the X- axis instead of X+.
        /// </summary>
        public int SetPcsAlign(CElement cElement, string sPcsName)
        {
            string sInfo = "";
            CProgNodeData progNode = new CProgNodeData();
            CCmdData cmdSpaceAxis = new CCmdData();
            CCmdData cmdOffsetX = new CCmdData();
            cPcsMange.cPcsManageData.DefineSpaceAxis(enumPcsType.Act, ((CSpecialGeometory)cElement.cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), enumAxis.XMinus, ref cmdSpaceAxis, ref sInfo, false);
            bool[] offsetX = new bool[] { true, false, false };
            cPcsMange.cPcsManageData.Offset_ByGeo(enumPcsType.Act, ((CSpecialGeometory)cElement.cData.NormGeo()).cDataCell.copy_pcs(cPcsMange), offsetX, ref cmdOffsetX, ref sInfo);
            progNode.Cmds.Add(cmdSpaceAxis);
            progNode.Cmds.Add(cmdOffsetX);
            SavePcs(sPcsName, sPcsName, progNode, enumPcsType.Act);
            return 0;
        }

        /// <summary>
        /// Each prefix selects a mode from 1 to 3 for fpSetElectordConfig. None of the prefixes
        /// begins another, so at most one branch runs. Other keys are ignored, and the result is
        /// always 0.
        /// </summary>
        public int ExecuteStrCmd(string sKey, string sParas)
        {
            if (sKey.StartsWith("ELECTROD-"))
            {
                fpSetElectordConfig(1, sKey, sParas);
            }
            else if (sKey.StartsWith("ELECTRODPCSVALUE-"))
            {
                fpSetElectordConfig(2, sKey, sParas);
            }
            else if (sKey.StartsWith("ELECTRODPCSGEO-"))
            {
                fpSetElectordConfig(3, sKey, sParas);
            }
            return 0;
        }

        public int ExecuteReportOutput(string sKey, string sParas)
        {
            // Only the exact key "ELECTROD" is forwarded, and the delegate's result is returned;
            // any other key returns 0.
            if ("ELECTROD" == sKey)
            {
                return fpOutputReport(sKey, sParas);
            }
            return 0;
        }

        public int ReportOutput(int nType, int nMode, string sParas)
        {
            // nType is compared with the enum's integer value. The delegate's result is discarded
            // and 0 is returned.
            if ((int)enumEleType.ELECTROD == nType)
            {
                fpOutputReport(enumEleType.ELECTROD.ToString(), sParas);
            }
            return 0;
        }

        /// <summary>
        /// Returns -1 for a null element; otherwise returns the element's own assist-plane result.
        /// </summary>
        public int CalAssistGeometory(CElement cEle, string sPar)
        {
            if (null == cEle)
            {
                return -1;
            }
            return cEle.CalculateAssistPlane();
        }

        /// <summary>
        /// 获取显示环境设置：1 开启，0 关闭，-1 无此项
        /// </summary>
        public int GetEnvDisplay(string sKey)
        {
            // The keys must match the listed names exactly, including case.
            int nResult = -1;
            switch (sKey)
            {
                case "CurrentCoordinate":
                    nResult = this.EnvironmentConfig.envirData.display.CurrentCoordinate ? 1 : 0;
                    break;
                case "MeaCreEle":
                    nResult = this.EnvironmentConfig.envirData.display.MeaCreEle ? 1 : 0;
                    break;
                case "DisplayFormRun":
                    nResult = this.EnvironmentConfig.envirData.display.DisplayFormRun ? 1 : 0;
                    break;
                case "bKeepParas":
                    nResult = this.EnvironmentConfig.envirData.display.bKeepParas ? 1 : 0;
                    break;
                case "bShowError":
                    nResult = this.EnvironmentConfig.envirData.display.bShowError ? 1 : 0;
                    break;
            }
            return nResult;
        }

        /// <summary>
        /// 新建视图
        /// </summary>
        public int CreateNewViewData(string sViewDataName, CCamera cCamera)
        {
            // A name that is empty after trimming, or a null camera, gives -1. The view stores the
            // names of the elements currently displayed, the active PCS name, a hidden axis and
            // the camera object passed in.
            sViewDataName = sViewDataName.Trim();
            if (sViewDataName.Length <= 0 || null == cCamera)
            {
                return -1;
            }
            CViewData viewData = new CViewData();
            viewData.sViewName = sViewDataName;
            viewData.sEleNameList = GetDisplayEleList();
            viewData.sPcsName = cPcsMange.cPcsManageData.cActPcs.cSysData.sCoordName;
            viewData.bVisibleAxis = false;
            viewData.cCamera = cCamera;
            CadData.cListView.AddView(viewData);
            return 0;
        }

        public List<string> GetDisplayEleList()
        {
            // Names of the elements whose display flag is set, in list order; the list is empty
            // when none are shown.
            List<string> nameList = new List<string>();
            if (cElements.Count > 0)
            {
                for (int i = 0; i < cElements.Count; i++)
                {
                    CElement ele = cElements[i];
                    if (ele.cPara.bDisplay)
                    {
                        nameList.Add(ele.cPara.sName);
                    }
                }
            }
            return nameList;
        }
    }
}
