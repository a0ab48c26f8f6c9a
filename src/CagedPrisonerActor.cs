/*
 * An interactable prisoner that removes itself on Start when no Character unlocks are pending.
 * Interacting unlocks every pending Character unlock by Id, then removes the prisoner.
 */
using System.Linq;
using _DataPersistance.Plunge;

public class CagedPrisonerActor : InteractableActor
{
    protected void Start()
    {
        if (!Singleton<ProgressController>.Instance.GetPendingUnlocks(UnlockableType.Character).Any())
        {
            Kill();
        }
    }

    protected override void Interact()
    {
        foreach (var pending in Singleton<ProgressController>.Instance.GetPendingUnlocks(UnlockableType.Character))
        {
            Singleton<ProgressController>.Instance.UnlockPending(pending.Id, UnlockableType.Character);
        }

        Kill();
    }
}
