using System;
using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.Utility
{
	public class WFExceptionHandler
	{
		public WFExceptionHandler()
		{}

		/// <summary>
		/// This is the one place engine exceptions are sent to ExceptionManager. Callers rely on it
		/// to report the error, not rethrow it, because they go on to return empty results.
		/// </summary>
		public static void Catch(Exception ex)
		{
			ExceptionManager.Handle(ex);
		}
	}
}
