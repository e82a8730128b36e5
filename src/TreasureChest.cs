/*
 * A collectable chest that plays its opening animation and adds to the game total when picked up.
 * Each placement resets it to Idle.
 */
using UnityEngine;

public class TreasureChest : DDCollectObject 
{
    protected override void _OnGetItem()
    {
        // The base pickup handling runs before the Open animation and the score addition.
        base._OnGetItem();

        animation.Play("Open");

        GameManager.getInstance().AddIntegration(10);
    }

    /// <summary>
    /// This empty override never calls base.InitObject, so the base initialisation does not run for
    /// chests.
    /// </summary>
    public override void InitObject()
    {

    }

    public override void PlaceObj(Transform refTransform, Vector3 vOffset, VIEWMODE__ DeactiveMode)
    {
        base.PlaceObj(refTransform, vOffset, DeactiveMode);

        animation.Play("Idle");
    }
}
