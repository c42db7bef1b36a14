/*
 * Declares one member, SendCommand, which takes a CommandBase and returns a bool.
 */
using HGEngineeringTool.Drivers.HLG.Command;

namespace HGEngineeringTool.Drivers.HLG
{
    public interface IHLGComm
    {
        bool SendCommand(CommandBase command);
    }
}
