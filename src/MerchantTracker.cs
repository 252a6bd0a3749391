using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MerchantTracker
{
    [BepInPlugin(ModGuid, ModName, ModVersion)]
    public class MerchantTrackerPlugin : BaseUnityPlugin
    {
        public const string ModGuid = "com.prirotra.merchanttracker";
        public const string ModName = "MerchantTracker";
        public const string ModVersion = "1.0.0";

        internal static ManualLogSource Log;
        internal static ConfigEntry<bool> NewMarker;
        internal static ConfigEntry<string> MarkerText;
        internal static ConfigEntry<bool> LockedWaresRow;

        private Harmony _harmony;

        private void Awake()
        {
            Log = Logger;
            NewMarker = Config.Bind("1 - General", "NewMarker", true,
                "Wares you have never owned get a marker after their name.");
            MarkerText = Config.Bind("1 - General", "MarkerText", "<color=#ffb347>new</color>",
                "The marker. Rich text is allowed.");
            LockedWaresRow = Config.Bind("1 - General", "LockedWaresRow", true,
                "A last row counting the wares the trader will only sell later.");

            _harmony = new Harmony(ModGuid);
            _harmony.PatchAll(typeof(MerchantTrackerPlugin).Assembly);
        }

        private void OnDestroy()
        {
            _harmony?.UnpatchSelf();
        }
    }

    [HarmonyPatch(typeof(StoreGui), nameof(StoreGui.FillList))]
    internal static class StorePatch
    {
        private static GameObject s_lockedRow;

        // FillList rebuilds the rows of the visible trader. The counter row is
        // an extra object in the list root, not part of the rebuilt list, so it
        // has to go before the rebuild and come back after.
        private static void Prefix()
        {
            if (s_lockedRow != null)
            {
                Object.Destroy(s_lockedRow);
            }
            s_lockedRow = null;
        }

        private static void Postfix(StoreGui __instance, Trader ___m_trader, List<GameObject> ___m_itemList)
        {
            Player player = Player.m_localPlayer;
            if (___m_trader == null || player == null)
            {
                return;
            }

            List<Trader.TradeItem> items = ___m_trader.GetAvailableItems();
            if (MerchantTrackerPlugin.NewMarker.Value)
            {
                // Row i is assumed to show ware i of GetAvailableItems, so the loop stops at the
                // shorter of the two lists and never indexes past either.
                for (int i = 0; i < items.Count && i < ___m_itemList.Count; i++)
                {
                    ItemDrop prefab = items[i].m_prefab;
                    // A ware counts as owned once its shared name is a known material, and an
                    // entry without a prefab gets no marker.
                    if (prefab == null || player.IsMaterialKnown(prefab.m_itemData.m_shared.m_name))
                    {
                        continue;
                    }

                    TMP_Text name = ___m_itemList[i].transform.Find("name")?.GetComponent<TMP_Text>();
                    if (name != null)
                    {
                        // The marker is appended to the text FillList just wrote, so each rebuild
                        // adds it once.
                        name.text += " " + MerchantTrackerPlugin.MarkerText.Value;
                    }
                }
            }

            if (MerchantTrackerPlugin.LockedWaresRow.Value)
            {
                // The available count is passed as the row count, so the counter row lands
                // directly below the last ware.
                AddLockedRow(__instance, ___m_trader, items.Count);
            }
        }

        // Wares the trader is currently unwilling to sell, because a required
        // world key is not set yet and the player holds no buy key for them.
        private static int CountLocked(Trader trader)
        {
            int locked = 0;
            foreach (Trader.TradeItem item in trader.m_items)
            {
                // A ware with no required world key is never locked and is not counted.
                if (string.IsNullOrEmpty(item.m_requiredGlobalKey))
                {
                    continue;
                }

                if (ZoneSystem.instance.GetGlobalKey(item.m_requiredGlobalKey))
                {
                    continue;
                }

                // A buy key the player holds unlocks the ware even while the world key is still
                // missing.
                if (!string.IsNullOrEmpty(item.m_buyKey) && Player.m_localPlayer.HaveUniqueKey(item.m_buyKey))
                {
                    continue;
                }

                locked++;
            }

            return locked;
        }

        // Last row: a copy of a regular list entry with the button and tooltip
        // removed, the icon and the price hidden, the text made grey and italic,
        // the list made that little bit taller if needed.
        private static void AddLockedRow(StoreGui gui, Trader trader, int rows)
        {
            int locked = CountLocked(trader);
            // With nothing locked no row is made, and s_lockedRow stays null from the prefix.
            if (locked == 0)
            {
                return;
            }

            RectTransform root = gui.m_listRoot;
            s_lockedRow = Object.Instantiate(gui.m_listElement, root);
            s_lockedRow.name = "MerchantTrackerLocked";
            s_lockedRow.SetActive(true);

            // Without its button and tooltip the copied row cannot be clicked to buy or show a
            // ware.
            Object.Destroy(s_lockedRow.GetComponent<Button>());
            Object.Destroy(s_lockedRow.GetComponent<UITooltip>());

            Transform icon = s_lockedRow.transform.Find("icon");
            if (icon != null)
            {
                icon.gameObject.SetActive(false);
            }

            Transform price = Utils.FindChild(s_lockedRow.transform, "price");
            if (price != null)
            {
                (price.parent != s_lockedRow.transform ? price.parent : price).gameObject.SetActive(false);
            }

            TMP_Text name = s_lockedRow.transform.Find("name")?.GetComponent<TMP_Text>();
            if (name != null)
            {
                string merchant = Localization.instance.Localize(trader.m_name);
                name.text = string.Format("Only Odin knows what else {0} will sell ({1})", merchant, locked);
                name.color = Color.grey;
                name.fontStyle |= FontStyles.Italic;
            }

            // Same side margin as every other row, just below the last one.
            RectTransform row = (RectTransform)s_lockedRow.transform;
            // A 400 wide root and a 380 wide row give a margin of 10 on each side.
            float margin = (root.rect.width - row.rect.width) / 2f;
            // With 5 rows and spacing 30 the row sits at y = -150, right under the fifth.
            row.anchoredPosition = new Vector2(margin, rows * -gui.m_itemSpacing);

            // One more row may not fit inside the list root, so the root grows
            // to hold it.
            float height = (rows + 1) * gui.m_itemSpacing;
            if (root.rect.height < height)
            {
                root.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            }
        }
    }
}
