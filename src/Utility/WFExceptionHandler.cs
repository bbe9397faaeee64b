using System;
using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.Utility
{
	public class WFExceptionHandler
	{
		public WFExceptionHandler()
		{}

		/// <summary>
		/// This is the one place engine exceptions are sent to ExceptionManager. It reports the
		/// error and does not rethrow it; a caller that must not hide the failure throws it on.
		/// </summary>
		public static void Catch(Exception ex)
		{
			ExceptionManager.Handle(ex);
		}
	}
}
