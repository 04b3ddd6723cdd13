/*
 * Models the mapping from datum names to element names, and the list of CAD views, each with its
 * element names, coordinate-system name, axis flag and camera. Both Copy methods build new
 * containers, so edits to the copy's lists do not touch the source. The camera objects stay shared
 * between source and copy.
 */
using System;
using System.Collections.Generic;

namespace Inspect_Model
{
    /// <summary>
    /// 基准列表：基准名 → 元素名
    /// </summary>
    public class CDatamList : Dictionary<string, string>
    {
        /// <summary>
        /// 拷贝
        /// </summary>
        public CDatamList Copy()
        {
            CDatamList list = new CDatamList();
            foreach (KeyValuePair<string, string> datum in this)
            {
                // Keys come from a dictionary, so Add cannot meet a duplicate key here.
                list.Add(datum.Key, datum.Value);
            }
            return list;
        }

        /// <summary>
        /// 基准对应的元素名，不是基准时返回名字本身
        /// </summary>
        public string GetEleName(string sName)
        {
            string sEleName;
            // Lets callers pass either a datum name or an element name: "A" mapped to "PL2" gives
            // "PL2", and an unmapped "LN1" comes back unchanged.
            return this.TryGetValue(sName, out sEleName) ? sEleName : sName;
        }
    }

    /// <summary>
    /// 视图
    /// </summary>
    public class CViewData
    {
        public string sViewName { get; set; }

        public List<string> sEleNameList { get; set; }

        public string sPcsName { get; set; }

        public bool bVisibleAxis { get; set; }

        public CCamera cCamera { get; set; }
    }

    /// <summary>
    /// 视图列表
    /// </summary>
    public class CListView : List<CViewData>
    {
        /// <summary>
        /// 添加视图
        /// </summary>
        public void AddView(CViewData viewData)
        {
            this.Add(viewData);
        }
    }

    /// <summary>
    /// CAD 数据
    /// </summary>
    public class CCadData
    {
        /// <summary>
        /// 视图列表
        /// </summary>
        public CListView cListView { get; set; } = new CListView();

        /// <summary>
        /// 拷贝，相机共用
        /// </summary>
        public CCadData Copy()
        {
            CCadData data = new CCadData();
            foreach (CViewData view in this.cListView)
            {
                data.cListView.AddView(new CViewData
                {
                    sViewName = view.sViewName,
                    sEleNameList = new List<string>(view.sEleNameList),
                    sPcsName = view.sPcsName,
                    bVisibleAxis = view.bVisibleAxis,
                    cCamera = view.cCamera
                });
            }
            return data;
        }

        /// <summary>
        /// 清空视图
        /// </summary>
        public void ReSet()
        {
            // Only the views are removed; the CCadData instance and its list object stay in place.
            this.cListView.Clear();
        }
    }
}
