/*
 * Declares a contract for an object that exposes a settable string EntityID and EntityName, and
 * nothing more.
 */
namespace Raltafen.Quarofen.WF.Engine.Definition
{
    public interface IFormEntity
    {
        /// <summary>
        /// 表单实体ID
        /// </summary>
        string EntityID
        {
            get;
            set;
        }
        /// <summary>
        /// 表单实体名称
        /// </summary>
        string EntityName
        {
            get;
            set;
        }
    }
}
