/*
 * Carries the model Guid, scheme Guid and instance id of a halted flow into the protected fields
 * of InstanceEventArgs.
 */
using System; 
using System.Security.Permissions;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	public class FlowHaltEventArgs:InstanceEventArgs
	{
		public FlowHaltEventArgs(Guid modelGuid, Guid schemeGuid, int instanceID)
		{
			proModelGuid = modelGuid;
			proSchemeGuid = schemeGuid;
			proInstanceID = instanceID;
		}
	}
}
