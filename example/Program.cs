// The host's part: the loader adds the plug-in, the game opens a store and quits.
using System.Linq;
using MerchantTracker;
using TMPro;
using UnityEngine;

// The plug-in is added before the store first opens. No options file is written here, so its
// settings come from a file already under BepInEx/config or else from their defaults.
MerchantTrackerPlugin plugin = new GameObject("loader").AddComponent<MerchantTrackerPlugin>();
Localization.instance.m_words["$npc_trader"] = "Haldor";
Player.m_localPlayer = new Player { m_knownMaterial = { "Wood" }, m_uniques = { "belt" } };
Trader trader = new() { m_name = "$npc_trader" };
Sell("Wood");
// Belt needs the world key troll, which is never on, but it stays for sale because the player owns
// the unique key belt.
Sell("Belt", "troll", "belt");
Sell("Pickaxe", "bonemass");
// No dragon key is ever set, so Lantern is hidden in both printouts.
Sell("Lantern", "dragon");
StoreGui store = new();
store.Show(trader);
Print();
ZoneSystem.instance.m_globalKeys.Add("bonemass");
// The bonemass key is now on, so calling FillList directly rebuilds the list with Pickaxe in it.
store.FillList();
Print();
Object.Destroy(plugin);

void Sell(string name, string worldKey = null, string buyKey = null) => trader.m_items.Add(
    new Trader.TradeItem { m_prefab = new ItemDrop { m_itemData = { m_shared = { m_name = name } } }, m_requiredGlobalKey = worldKey, m_buyKey = buyKey });

void Print() => System.Console.WriteLine(string.Concat(store.m_listRoot.Cast<Transform>().Select(row => row.Find("name").GetComponent<TMP_Text>().text + "\n")));
