using System;

namespace WL {
	public class VELRENIA {
		[MTAThreadAttribute]
		private static int Main() { return CWDDotNetExecution.RunWL(); }
	}
}
