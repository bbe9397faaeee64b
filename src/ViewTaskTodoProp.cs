/*
 * Declares a class with a parameterless constructor and two private Guid fields that start at
 * Guid.Empty.
 */
using System;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 活动实例待办任务属性表
	/// </summary>
	public class ViewTaskTodoProp
	{
        Guid priActivityModelGuid = Guid.Empty;
        Guid priActivitySchemeGuid = Guid.Empty;

        public ViewTaskTodoProp()
        {
        }
	}
}
