/*
 * Task result states; inactive is 0 and so the default value.
 */
namespace Assets.Scripts.BehaviorNodes
{
    public enum TaskResult
    {
        inactive,
        executing,
        success,
        fail,
        endturn
    }
}
