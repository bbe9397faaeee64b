/*
 * Plain data for one connector of an activity model: the owning model's GUID, the connector ID and
 * type, the preceding and following steps as strings, and the RealConnector flag. Each property
 * only reads or writes its backing field.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	public class ActivityConnectorInfo  
	{
		private int priActivityConnectorID;
		private int priConnectorType;
		private bool priRealConnector;
		
		/// <summary>
		/// An object made with the parameterless constructor keeps Guid.Empty and empty strings
		/// here, not null, until the properties are set.
		/// </summary>
		private Guid priActivityModelGuid = Guid.Empty;
		private string priPreSteps = string.Empty;
		private string priNextSteps = string.Empty;
		
		public ActivityConnectorInfo()
		{
		}

		public ActivityConnectorInfo(Guid activityModelGuid, int activityConnectorID, int connectorType,  string preSteps, string nextSteps, bool realConnector)
		{
			this.priActivityModelGuid = activityModelGuid;
			this.priActivityConnectorID = activityConnectorID;
			this.priConnectorType = connectorType;
			this.priPreSteps = preSteps;
			this.priNextSteps = nextSteps;
			this.priRealConnector = realConnector;
		}

		public Guid ActivityModelGuid
		{
			get{return priActivityModelGuid;}
			set{priActivityModelGuid = value;}
		}
	
		public int ActivityConnectorID
		{
			get{return priActivityConnectorID;}
			set{priActivityConnectorID = value;}
		}

		public int ConnectorType
		{
			get{return priConnectorType;}
			set{priConnectorType = value;}
		}

		public string PreSteps
		{
			get{return priPreSteps;}
			set{priPreSteps = value;}
		}

		public string NextSteps
		{
			get{return priNextSteps;}
			set{priNextSteps = value;}
		}

		public bool RealConnector
		{
			get{return priRealConnector;}
			set{priRealConnector = value;}
		}

	}
}
