using UnityEngine;

public class ForestWorldManager : WorldManager {
    /// <summary>
    /// Registers as the shared WorldManager or destroys its own GameObject when another already
    /// exists.
    /// </summary>
    public override void Awake()
    {
        // Check if instance already exists
        if (WorldManager.instance == null)
        {
            // if not, set instance to this
            WorldManager.instance = this;
        }
        // If instance already exists and it's not this:
        else if (WorldManager.instance != this)
        {
            // Then destroy this. This enforces our singleton pattern,
            // meaning there can only ever be one instance of a WorldManager.
            Object.Destroy(this.gameObject);
            return;
        }
        CreateGroundObjectPool();
        Settings.instance.ShadowOn();
    } 
}
