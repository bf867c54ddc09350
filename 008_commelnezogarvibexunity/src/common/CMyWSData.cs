/*
 * Defines the request/response envelope for the web service: a header (Tid, ErrCode, ErrParams)
 * and a payload held either as the CmData string or as a list of CMyWSTable. There are two
 * encodings. MyToJSonString uses Newtonsoft. MySerialize packs the fields into a positional list,
 * serializes it with CMySerialize and Base64-encodes the bytes. MyDeSerialize reverses MySerialize
 * by reading the same positions, so the field order in both must stay identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DraviNex.ClientUnity.CmLib;
using System.Collections;
using com.melnezo.garvibex.core.client.unity.threading;
using UnityEngine;

namespace com.melnezo.garvibex.unity.common
{
    public class CMyWSData
    {
        //Phan header: bieu dien cac thong tin ve xu ly ket qua
        public string Tid = "0";
        public string ErrCode = "0";
        public List<System.Object> ErrParams;

        //Phan Data: co the biu dien put string xuoi, hauy biu dien bng cac table
        public string CmData;
        public List<CMyWSTable> Tables; // Luu ket qua cua lenh Select Data

        public CMyWSData() { }

        /// <summary>
        /// The default constructor leaves ErrParams and Tables null. These flags let callers start
        /// with empty lists to add into.
        /// </summary>
        public CMyWSData(bool bIsInitBlankErrParams, bool bIsInitBlankTables)
        {
            if (bIsInitBlankErrParams)
            {
                this.ErrParams = new List<System.Object>();
            }
            if (bIsInitBlankTables)
            {
                this.Tables = new List<CMyWSTable>();
            }
        }

        /// <summary>
        /// Lay table dua vao ten table
        /// </summary>
        /// <param name="strTableName"></param>
        /// <returns></returns>
        public CMyWSTable GetTable(string strTableName)
        {
            // Names are compared after ToUpper and unnamed tables are skipped. If two tables share
            // a name, the first match wins. Null is returned when nothing matches or when the list
            // is null or empty.
            if (string.IsNullOrEmpty(strTableName) || this.Tables == null || this.Tables.Count <= 0)
            {
                return null;
            }
            
            foreach (CMyWSTable table in this.Tables)
            {
                if (string.IsNullOrEmpty(table.Name))
                {
                    continue;
                }
                if (string.Equals(table.Name.ToUpper(), strTableName.ToUpper()))
                {
                    return table;
                }
            }
            return null;
        }

        public static string MyToJSonString(CMyWSData wsd)
        {
            if (wsd == null)
            {
                return null;
            }
            string strThis = JsonConvert.SerializeObject(wsd);
            return strThis;
        }

        /// <summary>
        /// Ham tra ve mot CMyWSData da duoc ma hoa thanh Base64.
        /// </summary>
        public static string MySerialize(CMyWSData wsd)
        {
            if (wsd == null)
            {
                return null;
            }
            // Positions 0 to 4 hold Tid, ErrCode, ErrParams, CmData and the packed tables.
            // MyDeSerialize reads them back by the same index, so adding or reordering a field
            // means changing both methods.
            List<System.Object> p_lstComplex = new List<System.Object>(8);
            p_lstComplex.Add(wsd.Tid);
            p_lstComplex.Add(wsd.ErrCode);
            p_lstComplex.Add(wsd.ErrParams);
            p_lstComplex.Add(wsd.CmData);
            p_lstComplex.Add(MySerialize_SerializeTables(wsd.Tables));
            List<byte> bytes = new List<byte>(1024);
            CMySerialize.SerializeObject(ref bytes, p_lstComplex);
            // Base64 turns the CMySerialize bytes into a plain string that MyDeSerialize can
            // decode back.
            string strDataBase64 = Convert.ToBase64String(bytes.ToArray());
            return strDataBase64;
        }

        /// <summary>
        /// Each table becomes a four-item list [Name, ColNames, ColTypes, rows]. A null list stays
        /// null, and MyDeSerialize_DeserializeTables turns that null back into a null Tables.
        /// </summary>
        private static List<object> MySerialize_SerializeTables(IList<CMyWSTable> listTables)
        {
            if (listTables == null)
            {
                return null;
            }
            var listRet = new List<System.Object>(listTables.Count);
            foreach (var objCMyWSTableScan in listTables)
            {
                // ToArray copies only the outer list, so the row lists are the table's own
                // objects, not copies. A null Cells throws here.
                List<object> p_lstTableAll = new List<object>(objCMyWSTableScan.Cells.ToArray());

                List<System.Object> p_lstSubInfo;
                List<object> listXAll = new List<object>();
                listXAll.Add(objCMyWSTableScan.Name);
                listXAll.Add(objCMyWSTableScan.ColNames);
                listXAll.Add(objCMyWSTableScan.ColTypes);
                listXAll.Add(p_lstTableAll);
                p_lstSubInfo = listXAll;

                listRet.Add(p_lstSubInfo);
            }
            return listRet;
        }

        /// <summary>
        /// Ham dung de tu 1 CMyWSDat duoc hoa thanh Base64, de tra ve 1 CMyWSData hoan hao
        /// </summary>
        /// <param name="strDataBase64"></param>
        /// <returns></returns>
        public static CMyWSData MyDeSerialize(string strDataBase64)
        {
            if (string.IsNullOrEmpty(strDataBase64))
            {
                return null;
            }
            // Convert.FromBase64String throws FormatException on text that is not valid Base64,
            // and nothing here catches it.
            byte[] p_byBytes = Convert.FromBase64String(strDataBase64);
            int nIndexOut = 0;
            List<System.Object> p_listResult = (List<System.Object>)CMySerialize.DeSrlSimpleObj(ref p_byBytes, ref nIndexOut);

            int nIdxListParamsScan = 0;
            // Each entry is read with a post-incremented index, so the order of these initializers
            // is the wire order. Convert.ToString turns a null Tid, ErrCode or CmData into an
            // empty string, while ErrParams is cast and can stay null.
            var p_ret = new CMyWSData
            {
                Tid = Convert.ToString(p_listResult[nIdxListParamsScan++]),
                ErrCode = Convert.ToString(p_listResult[nIdxListParamsScan++]),
                ErrParams = (List<System.Object>)p_listResult[nIdxListParamsScan++],
                CmData = Convert.ToString(p_listResult[nIdxListParamsScan++]),
                Tables = MyDeSerialize_DeserializeTables(p_listResult[nIdxListParamsScan++])
            };
            return p_ret;
        }
        /// <summary>
        /// Expects each table as the four-item list written by MySerialize_SerializeTables. The
        /// casts throw InvalidCastException if a decoded part has a different type, for example
        /// column names decoded as List&lt;object&gt; rather than List&lt;string&gt;.
        /// </summary>
        private static List<CMyWSTable> MyDeSerialize_DeserializeTables(System.Object listXAll_Raw)
        {
            if (listXAll_Raw == null)
            {
                return null;
            }
            List<CMyWSTable> listRet = new List<CMyWSTable>();
            List<System.Object> listXAll = (List<System.Object>)listXAll_Raw;
            foreach (List<System.Object> p_lstSubInfoScan in listXAll)
            {
                var wstNew = new CMyWSTable();
                int nIdxListPartOfTableScan = 0;
                wstNew.Name = Convert.ToString(p_lstSubInfoScan[nIdxListPartOfTableScan++]);
                wstNew.ColNames = (List<string>)p_lstSubInfoScan[nIdxListPartOfTableScan++];
                wstNew.ColTypes = (List<string>)p_lstSubInfoScan[nIdxListPartOfTableScan++];
                List<System.Object> p_lstTableAll = (List<System.Object>)p_lstSubInfoScan[nIdxListPartOfTableScan++];
                wstNew.Cells = new List<List<System.Object>>();
                // Rows go into a fresh outer list, but each row list is reused as decoded.
                foreach (List<System.Object> p_lstRowAll in p_lstTableAll)
                {
                    wstNew.Cells.Add(p_lstRowAll);
                }
                CMyWSTable p_ret = wstNew;
                listRet.Add(p_ret);
            }
            return listRet;
        }
    }
}
