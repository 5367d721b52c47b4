/*
 * Names a port operation. None is last, at value 3, so an unset field reads as CompletePort.
 */
namespace com.ibm.team.filesystem.ui
{
    public enum PortOperationContext
    {
        CompletePort,
        AbandonPort,
        StartPort,
        None,
    }
}
