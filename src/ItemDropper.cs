/*
 * A singleton that spawns coins and items. Every method first moves the dropper's own transform to
 * the drop point and passes that transform to DDObjectSpawner.PlaceObject as the spawn reference.
 * It then gives each spawned object its motion: a vertical bounce, a bounce with forward Z force,
 * or drag along a helical segment. Typed coin overloads spawn the bronze, silver, gold and pouch
 * counts of a DropCoinByType in that order, and call FallToMagnet on each coin when bMagnet is
 * set. Most methods then detach the object from any parent, so it no longer follows the dropper.
 * The Drag variants instead parent it to the last helical transform.
 */
using UnityEngine;

public class ItemDropper : MonoSingleton<ItemDropper> 
{
    /// <summary>
    /// This spawns one plain coin bouncing up with fUpPower until it reaches fGroundHeight.
    /// </summary>
    public void DropCoin_Bounce(Vector3 vPos, float fUpPower, float fGroundHeight)
    {
        // The position must be set before PlaceObject, because the dropper's transform is the
        // spawn reference.
        transform.position = vPos;

        DDItem spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<DDItem>();
        spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
        // Detaching the coin keeps it from moving when the dropper is repositioned for the next
        // drop.
        spawnedCoin.transform.parent = null;
    }

    // 코인 종류를 고려한 드랍 함수
    public void DropCoin_Bounce(Vector3 vPos, float fUpPower, float fGroundHeight, DropCoinByType cointType, bool bMagnet)
    {
        transform.position = vPos;

        // A count of zero or below spawns nothing of that type. This overload asks ViewModeManager
        // for the view mode once per coin.
        for (int i = 0; i < cointType.bronze; i++)
        {
            // 코인을 만들어낸다.
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;

            // 마그넷 상태면 코인이 튀어오르고 빨려옴
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < cointType.silver; i++)
        {
            // 코인을 만들어낸다.
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_SILVER_, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;

            // 마그넷 상태면 코인이 튀어오르고 빨려옴
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < cointType.gold; i++)
        {
            // 코인을 만들어낸다.
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_GOLD_, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;

            // 마그넷 상태면 코인이 튀어오르고 빨려옴
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < cointType.pouch; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_POUCH_, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;

            // 마그넷 상태면 코인이 튀어오르고 빨려옴
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }
    }

    /// <summary>
    /// This is like the single-coin bounce, but the coin also gets fZPower of forward force through
    /// SetBounce_ZForceUp.
    /// </summary>
    public void DropCoin_Bounce_ZPower(Vector3 vPos, float fUpPower, float fGroundHeight, float fZPower)
    {
        transform.position = vPos;

        DDItem spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<DDItem>();
        spawnedCoin.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
        spawnedCoin.transform.parent = null;
    }

    /// <summary>
    /// This spawns iNumberOfCoin plain bouncing coins. The view mode is read once before the loop,
    /// so all of them get the same mode.
    /// </summary>
    public void DropCoin_FlyToMagnet(Vector3 vPos, float fUpPower, int iNumberOfCoin, float fGroundHeight)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        for (int i = 0; i < iNumberOfCoin; i++)
        {
            DDItem spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, dropMode).GetComponent<DDItem>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;
        }
    }

    /// <summary>
    /// Its behaviour matches the typed DropCoin_Bounce overload. The only differences are the
    /// argument order and that the view mode is read once for all coins.
    /// </summary>
    public void DropCoin_FlyToMagnet(Vector3 vPos, float fUpPower, DropCoinByType coinType, float fGroundHeight, bool bMagnet)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        for (int i = 0; i < coinType.bronze; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < coinType.silver; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_SILVER_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < coinType.gold; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_GOLD_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < coinType.pouch; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_POUCH_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce(fGroundHeight, fUpPower, false);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }
    }

    /// <summary>
    /// Each of the iNumberOfCoin plain coins gets the same upward power and Z force, so they follow
    /// identical paths from the same point.
    /// </summary>
    public void DropCoin_Side(Vector3 vPos, float fUpPower, int iNumberOfCoin, float fGroundHeight, float fZPower)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        for (int i = 0; i < iNumberOfCoin; i++)
        {
            DDItem spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, dropMode).GetComponent<DDItem>();
            spawnedCoin.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
            spawnedCoin.transform.parent = null;
        }
    }

    /// <summary>
    /// Typed counts as in the other overloads, each coin launched with the Z force. bMagnet makes
    /// every coin also start FallToMagnet.
    /// </summary>
    public void DropCoin_Side(Vector3 vPos, float fUpPower, DropCoinByType coinType, float fGroundHeight, float fZPower, bool bMagnet)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        for (int i = 0; i < coinType.bronze; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < coinType.silver; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_SILVER_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < coinType.gold; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_GOLD_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }

        for (int i = 0; i < coinType.pouch; i++)
        {
            Coin spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_POUCH_, transform, dropMode).GetComponent<Coin>();
            spawnedCoin.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
            spawnedCoin.transform.parent = null;
            if (bMagnet)
            {
                spawnedCoin.FallToMagnet();
            }
        }
    }

    /// <summary>
    /// The coin gets drag for helical movement and is parented to the level's last helical
    /// transform rather than detached, so it moves with that segment.
    /// </summary>
    public void DropCoin_Drag(Vector3 vPos, float fDrag)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        DDItem spawnedCoin = DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.COIN_, transform, dropMode).GetComponent<DDItem>();
        spawnedCoin.SetDrag_ForHelical(fDrag);
        spawnedCoin.transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();
    }

    /// <summary>
    /// This is the generic form of the single-coin bounce, for any spawnable item type.
    /// </summary>
    public void DropItem_Bounce(DDOBJECT_TYPE__ itemType, Vector3 vPos, float fUpPower, float fGroundHeight)
    {
        transform.position = vPos;

        // 아이템을 만들어낸다.
        DDItem spawnedItem = DDObjectSpawner.PlaceObject(itemType, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<DDItem>();
        spawnedItem.SetBounce(fGroundHeight, fUpPower, false);
        spawnedItem.transform.parent = null;
    }

    /// <summary>
    /// This returns the spawned item so the caller can adjust it further.
    /// </summary>
    public DDItem DropItem_Bounce_ZPower(DDOBJECT_TYPE__ itemType, Vector3 vPos, float fUpPower, float fGroundHeight, float fZPower)
    {
        transform.position = vPos;

        // 아이템을 만들어낸다.
        DDItem spawnedItem = DDObjectSpawner.PlaceObject(itemType, transform, ViewModeManager.GetManager().GetCurrentViewMode()).GetComponent<DDItem>();
        spawnedItem.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
        spawnedItem.transform.parent = null;

        return spawnedItem;
    }

    /// <summary>
    /// This spawns iNumberOfCoin items of itemType, all bouncing identically and not magnetised.
    /// </summary>
    public void DropItem_FlyToMagnet(DDOBJECT_TYPE__ itemType, Vector3 vPos, float fUpPower, int iNumberOfCoin, float fGroundHeight)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        for (int i = 0; i < iNumberOfCoin; i++)
        {
            DDItem spawnedItem = DDObjectSpawner.PlaceObject(itemType, transform, dropMode).GetComponent<DDItem>();
            spawnedItem.SetBounce(fGroundHeight, fUpPower, false);
            spawnedItem.transform.parent = null;
        }
    }

    /// <summary>
    /// This returns only the last item spawned, or null when iNumberOfCoin is zero or below.
    /// </summary>
    public DDItem DropItem_Side(DDOBJECT_TYPE__ itemType, Vector3 vPos, float fUpPower, int iNumberOfCoin, float fGroundHeight, float fZPower)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        DDItem spawnedItem = null;

        for (int i = 0; i < iNumberOfCoin; i++)
        {
            spawnedItem = DDObjectSpawner.PlaceObject(itemType, transform, dropMode).GetComponent<DDItem>();
            spawnedItem.SetBounce_ZForceUp(fGroundHeight, fUpPower, false, fZPower);
            spawnedItem.transform.parent = null;
        }

        return spawnedItem;
    }

    /// <summary>
    /// The helical counterpart of DropCoin_Drag for any item type. It returns the parented item.
    /// </summary>
    public DDItem DropItem_Drag(DDOBJECT_TYPE__ itemType, Vector3 vPos, float fDrag)
    {
        transform.position = vPos;
        VIEWMODE__ dropMode = ViewModeManager.GetManager().GetCurrentViewMode();

        DDItem spawnedItem = DDObjectSpawner.PlaceObject(itemType, transform, dropMode).GetComponent<DDItem>();
        spawnedItem.SetDrag_ForHelical(fDrag);
        spawnedItem.transform.parent = LevelSpawner.GetLevelSpawner().GetLastHelicalTransform();

        return spawnedItem;
    }
}
