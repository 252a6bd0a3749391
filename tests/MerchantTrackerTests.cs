/*
 * Tests the plug-in through the stub game by opening a store and reading back the name text of
 * every row it shows. Each test starts with a player who knows Stone and owns the unique key
 * bought, a world where only the key set is on, and a trader selling Wood and Iron, with Iron
 * behind iron_key. Load writes the options under the [1 - General] section and then adds the
 * plug-in to a new GameObject. Rows shows the store on the trader, which rebuilds the list, and
 * Dispose destroys the plug-in after each test.
 */
using System.IO;
using System.Linq;
using MerchantTracker;
using TMPro;
using UnityEngine;
using Xunit;

// The plug-in's state is static: xunit runs one class's tests one by one.
public class MerchantTrackerTests : System.IDisposable
{
    private MerchantTrackerPlugin _plugin;
    private readonly StoreGui _store = new();
    private readonly Trader _trader = new() { m_name = "$npc_trader" };

    public MerchantTrackerTests()
    {
        // xunit makes a new instance of the class for each test, so this constructor resets the
        // shared globals; the world is replaced outright because one test switches more keys on.
        Player.m_localPlayer = new Player { m_knownMaterial = { "Stone" }, m_uniques = { "bought" } };
        ZoneSystem.instance = new ZoneSystem { m_globalKeys = { "set" } };
        Localization.instance.m_words["$npc_trader"] = "Haldor";
        Sell("Wood");
        Sell("Iron", "iron_key");
    }

    public void Dispose() => Object.Destroy(_plugin);

    private void Load(string options = "")
    {
        // The file has to exist before the component is added, because the plug-in's ConfigFile
        // reads it once, while the plug-in is being built; with no options given, every setting
        // keeps its default.
        File.WriteAllText(Directory.CreateDirectory("BepInEx/config") + "/com.prirotra.merchanttracker.cfg", "[1 - General]\n" + options);
        _plugin = new GameObject("loader").AddComponent<MerchantTrackerPlugin>();
    }

    private void Sell(string name, string worldKey = null, string buyKey = null) => _trader.m_items.Add(
        new Trader.TradeItem { m_prefab = new ItemDrop { m_itemData = { m_shared = { m_name = name } } }, m_requiredGlobalKey = worldKey, m_buyKey = buyKey });

    private static TMP_Text Name(Transform row) => row.Find("name").GetComponent<TMP_Text>();

    private string[] Rows()
    {
        _store.Show(_trader);
        return _store.m_listRoot.Cast<Transform>().Select(row => Name(row).text).ToArray();
    }

    [Fact]
    public void Load_OptionsFileSetsWhatTheStoreShows()
    {
        Load("MarkerText = *\nLockedWaresRow = false");
        // Only Wood shows, because Iron's key is not on, and it carries the replacement marker
        // after a space, since Wood is not among the player's known materials.
        Assert.Equal(new[] { "Wood *" }, Rows());
    }

    [Fact]
    public void Marker_OnceOnUnknownWares()
    {
        Sell("Stone");
        _trader.m_items.Add(new Trader.TradeItem());
        Load("LockedWaresRow = false");
        // The list is built once before the assertion, so the check also shows that a rebuild adds
        // no second marker. Stone is known and gets none, and the ware with no prefab keeps its
        // null name.
        Rows();
        Assert.Equal(new[] { "Wood <color=#ffb347>new</color>", "Stone", null }, Rows());
    }

    [Fact]
    public void LockedRow_CountsWaresBehindUnsetKeysThePlayerCannotBuy()
    {
        Sell("Axe", "set");
        Sell("Belt", "unset", "bought");
        Sell("Silver", "silver_key", "not bought");
        Load("NewMarker = false");
        // This first build means the assertion also shows that rebuilding adds no second locked
        // row. The count is 2: Iron and Silver are behind keys that are off and that the player
        // doesn't own, while Belt's unset key is outweighed by the owned key bought.
        Rows();
        Assert.Equal(new[] { "Wood", "Axe", "Belt", "Only Odin knows what else Haldor will sell (2)" }, Rows());

        Transform row = _store.m_listRoot.Cast<Transform>().Last();
        Assert.Equal((Color.grey, FontStyles.Italic), (Name(row).color, Name(row).fontStyle));
        // RectTransform is not a MonoBehaviour, so any MonoBehaviour left on the row would be a
        // copy from the template.
        Assert.Null(row.GetComponent<MonoBehaviour>()); // no Button, no UITooltip
        Assert.False(row.Find("icon").gameObject.activeSelf || row.Find("coins").gameObject.activeSelf);
        // The locked row sits like a fourth regular row, at 3 × 30 = 90 below the top, and the
        // list grows to 4 × 30 = 120.
        Assert.Equal((new Vector2(10f, -90f), 120f), (((RectTransform)row).anchoredPosition, _store.m_listRoot.rect.height));

        ZoneSystem.instance.m_globalKeys.UnionWith(["iron_key", "silver_key"]);
        // Once both keys are on, all five wares show and nothing is hidden, so no locked row is
        // added.
        Assert.Equal(5, Rows().Length);
    }

    [Fact]
    public void Unload_LeavesLaterRebuildsToTheGame()
    {
        Load();
        Object.Destroy(_plugin);
        // After the plug-in is destroyed, a rebuild gives the game's own list: Wood without a
        // marker, and no row for the hidden Iron.
        Assert.Equal(new[] { "Wood" }, Rows());
    }
}
