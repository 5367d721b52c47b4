/*
 * Defines a contract for controls that expose one parameterless cleanup operation.
 */
namespace com.ibm.team.explorer.admin
{
    public interface IRTCControlPanelControl
    {
        void CleanUp();
    }
}
