/*
 * Handles an actor looking at the symbol: the after-symbol branch receives that actor's index,
 * then the symbol name is logged and inserted into the attribute manager with value 1.
 */
using UnityEngine;

public class I1_SpecialEvents : MonoBehaviour {

    [SerializeField] private Branch afterSymbolBranch;
    private AtributeManager atributeManager;
    private string symbolName = "symbol";

    private void Awake () {
        atributeManager = Game.Instance.AtributeManager;
    }

    public void HandleLookAtSymbol(int ActorIndex) {
        afterSymbolBranch.HandleOverActorAction(ActorIndex);
        Debug.Log("You looked at <color=red>" + symbolName + "</color>"); 
        atributeManager.Insert(symbolName, 1);
    }
}
