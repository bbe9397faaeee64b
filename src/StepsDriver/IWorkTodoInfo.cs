/*
 * Declares a read-write contract for a to-do work item, with string IDs and names for the work,
 * its actor, department, company and entity, plus six timestamps.
 */
using System;
using Raltafen.Quarofen.WF.Engine.Definition;
using System.Resources;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
    public interface IWorkTodoInfo
    {
        string WorkID { get; set; }
        string Subject { get; set; }
        string Description { get; set; }
        string BusinessType { get; set; }
        string ActorID { get; set; }
        string ActorName { get; set; }
        string ActorDeptID { get; set; }
        string ActorDeptName { get; set; }
        string ActorCompanyID { get; set; }
        string ActorCompanyName { get; set; }
        string WorkType { get; set; }
        string WorkName { get; set; }
        string EntityType { get; set; }
        string EntityName { get; set; }
        string EntityID { get; set; }
        /// <summary>
        /// DateTime is a non-nullable value type, so these times can never be null, and any "no
        /// time" state needs a chosen sentinel value.
        /// </summary>
        DateTime ReceiveTime { get; set; }
        DateTime SendTime { get; set; }
        DateTime LimitTime { get; set; }
        DateTime GlobalLimitTime { get; set; }
        DateTime WarningTime { get; set; }
        DateTime GlobalWarningTime { get; set; }
    }
}
