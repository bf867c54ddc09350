/*
 * Defines an application exception that carries an optional list of extra error values in the base
 * Exception.Data dictionary under one fixed key. The constructors store a list or an array there,
 * GetErrData reads it back as IList<object>, and AddErrData appends to it, first copying into a
 * new List<object> when the stored value is not already one. The creation time is recorded when
 * the object is built.
 */
using System;
using System.Collections.Generic;

namespace DraviNex.ClientUnity.CmLib {
    public class CMyException : Exception {
        public CMyException(string strMsg)
            : base(strMsg) {
        }

        public CMyException(string strMsg, Exception excInner)
            : base(strMsg, excInner) {
        }

        public CMyException(string strMsg, Exception excInner, List<object> listParamsCouple) : base(strMsg, excInner) {
            this.Data[c_strKeyErrData] = listParamsCouple;
        }
        public CMyException(string strMsg, Exception excInner, params object[] arrobjParamsCouple)
            : base(strMsg, excInner) {
            // A null or empty params array stores null under the key, so GetErrData returns null
            // even though the key is present.
            if ((arrobjParamsCouple == null) || (arrobjParamsCouple.Length == 0)) {
                this.Data[c_strKeyErrData] = null;
                return;
            }
            this.Data[c_strKeyErrData] = arrobjParamsCouple;
        }

        public IList<object> GetErrData() {
            if (!this.Data.Contains(c_strKeyErrData)) return null;
            // The cast works for both a stored List<object> and an object[], because arrays
            // implement IList<T>.
            return (IList<object>)this.Data[c_strKeyErrData];
        }

        public void AddErrData(IList<object> listParamsCouple) {
            if (listParamsCouple.MyIsNullOrEmpty()) return;

            var listOld = this.GetErrData();
            var listNew = listOld as List<object>;
            // An object[] stored by the params constructor has a fixed size, so it is copied into
            // a growable list with 8 spare slots; an existing List<object> is appended to in
            // place.
            if (listNew == null) {
                listNew = new List<object>(listParamsCouple.Count + 8);
                if (listOld != null) listNew.AddRange(listOld);
            }
            listNew.AddRange(listParamsCouple);
            this.Data[c_strKeyErrData] = listNew;
        }
        public void AddErrData(params object[] arrobjParamsCouple) {
            this.AddErrData((IList<object>)arrobjParamsCouple);
        }

        private static readonly string c_strKeyErrData = @"MyErrData";
        public DateTime _dtimeExc = DateTime.Now;
    }
}
