/*
 * Base event data naming a workflow model and scheme by Guid and an instance by integer ID,
 * readable only through getters.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class InstanceEventArgs : EventArgs
	{
		protected Guid proModelGuid = Guid.Empty;
		protected Guid proSchemeGuid = Guid.Empty;
		protected int proInstanceID;

		public InstanceEventArgs(
			System.Guid modelGuid,
			System.Guid schemeGuid,
			int instanceID)
		{
            proModelGuid = modelGuid;
            proSchemeGuid = schemeGuid;
            proInstanceID = instanceID;
		}

		/// <summary>
		/// Leaves both Guids at Guid.Empty and the ID at 0; derived classes using it must set the
		/// protected fields themselves.
		/// </summary>
		public InstanceEventArgs()
		{}

		#region 属性

		public Guid ModelGuid
		{
			get
			{
				return proModelGuid;
			}
		}

		public Guid SchemeGuid
		{
			get
			{
				return proSchemeGuid;
			}
		}

		public int InstanceID
		{
			get
			{
				return proInstanceID;
			}
		}
        #endregion
    }
}
