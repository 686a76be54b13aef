/*
 * Holds a reusable array of object parameters: callers call PrepareAddParams with the count, then
 * AddParam in order, then read them by index.
 */
namespace WL
{
	using System;
	
	
	class CWDParamList
	{
		const int nLEN_PARAM_LIST = 100;
		
		private Object[] tabParam = new Object[nLEN_PARAM_LIST];
		private int nParamListsize = nLEN_PARAM_LIST;
		private int nParamNbr;
		
		public void Reset() {
			for (int nI = 0; nI < nParamNbr; nI ++)
				tabParam[nI] = null;
			nParamNbr = 0;
		}
		
		public void PrepareAddParams(int nNbrParam) {
			Reset();
			if (nNbrParam > nParamListsize) {
				// Grows to at least double, so 150 params on a 100-slot list gives 200 slots.
				nParamListsize = Math.Max(nNbrParam, 2 * nParamListsize);
				tabParam = new Object[nParamListsize];
			}
		}
		
		public void AddParam(Object o) {
			// The slot must exist, so PrepareAddParams needs the full count first.
			tabParam[nParamNbr] = o;
			nParamNbr ++;
		}
		
		public Object GetParam(int nIndice) {
			return tabParam[nIndice];
		}
		
		public int nGetParamNbr() {
			return nParamNbr;
		}
	}
}
