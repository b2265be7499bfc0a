/*
 * Gives scripts one place to reach the scene's managers. Each is assigned in the inspector and
 * exposed through a read-only property. The static Instance finds the Game in the scene on first
 * use and caches it, and other components read their managers through it in Awake or Start. If no
 * Game exists, Instance returns null and the next access searches again.
 */
using UnityEngine;

public class Game : MonoBehaviour {
    [SerializeField]
    private CameraManager cameraManager;
    [SerializeField]
    private DialogManager dialogManager;
    [SerializeField]
    private GridSystem gridSystem;
    [SerializeField]
    private RoomTextureLoader roomTextureLoader;
    [SerializeField]
    private BranchManager branchManager;
    [SerializeField]
    private SceneLoader sceneLoader;
    [SerializeField]
    private AtributeManager atributeManager;
    [SerializeField]
    private ProgressManager progressManager;
    [SerializeField]
    private Toaster toaster;

    /// <summary>
    /// Protected, so code outside the class hierarchy cannot construct one with new; Unity creates
    /// the component itself.
    /// </summary>
    protected Game() {
    }

    /// <summary>
    /// Unity's overloaded == makes a destroyed Game compare equal to null, so after a scene change
    /// the getter searches again instead of returning the dead object.
    /// </summary>
    private static Game instance = null;

    public static Game Instance {
        get {
            if (Game.instance == null) {
                // FindObjectOfType finds active objects only, so an inactive Game is not returned.
                Game.instance = GameObject.FindObjectOfType<Game>();
            }
            return Game.instance;
        }
    }

    public CameraManager CameraManager {
        get {
            return this.cameraManager;
        }
    }

    public DialogManager DialogManager {
        get {
            return this.dialogManager;
        }
    }

    public GridSystem GridSystem {
        get {
            return this.gridSystem;
        }
    }

    public RoomTextureLoader RoomTextureLoader {
        get {
            return this.roomTextureLoader;
        }
    }

    public BranchManager BranchManager {
        get {
            return this.branchManager;
        }
    }

    public SceneLoader SceneLoader {
        get {
            return this.sceneLoader;
        }
    }

    public AtributeManager AtributeManager {
        get {
            return this.atributeManager;
        }
    }

    public ProgressManager ProgressManager {
        get {
            return this.progressManager;
        }
    }

    public Toaster Toaster {
        get {
            return this.toaster;
        }
    }
}
