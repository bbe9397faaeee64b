/*
 * Declares two parallel groups of settings, each made of a boolean switch plus a length and a unit
 * held as strings: one group for processing, one for warning.
 */
namespace Raltafen.Quarofen.WF.Engine.Definition
{
    //定义任务时限接口
    public interface ITimeLimit
    {
        bool IsProcessLimit
        {
            get;
            set;
        }
        string ProcessLength
        {
            get;
            set;
        }
        string ProcessUnit
        {
            get;
            set;
        }
        bool IsWarningLimit
        {
            get;
            set;
        }
        string WarningLength
        {
            get;
            set;
        }
        string WarningUnit
        {
            get;
            set;
        }
    }
}
