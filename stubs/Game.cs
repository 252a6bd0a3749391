// Plain stand-in for the game (global namespace), its store window laid out in code.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDrop
{
    public ItemData m_itemData = new();

    public class ItemData { public SharedData m_shared = new(); }

    public class SharedData { public string m_name; }
}

public class Trader
{
    public string m_name;
    public List<TradeItem> m_items = new();

    public class TradeItem { public ItemDrop m_prefab; public string m_requiredGlobalKey, m_buyKey; }

    public List<TradeItem> GetAvailableItems() => m_items.FindAll(item => string.IsNullOrEmpty(item.m_requiredGlobalKey) ||
        ZoneSystem.instance.GetGlobalKey(item.m_requiredGlobalKey) || Player.m_localPlayer.HaveUniqueKey(item.m_buyKey));
}

public class Player
{
    public static Player m_localPlayer;
    public HashSet<string> m_knownMaterial = new(), m_uniques = new();

    public bool IsMaterialKnown(string name) => m_knownMaterial.Contains(name);

    public bool HaveUniqueKey(string name) => m_uniques.Contains(name);
}

public class ZoneSystem
{
    public static ZoneSystem instance = new();
    public HashSet<string> m_globalKeys = new();

    public bool GetGlobalKey(string name) => m_globalKeys.Contains(name);
}

public class Localization
{
    public static Localization instance = new();
    public Dictionary<string, string> m_words = new();

    public string Localize(string text) => m_words.GetValueOrDefault(text ?? "", text);
}

public static class Utils
{
    public static Transform FindChild(Transform parent, string name) => parent.Cast<Transform>()
        .Select(child => child.gameObject.name == name ? child : FindChild(child, name)).FirstOrDefault(found => found != null);
}

public class UITooltip : MonoBehaviour { }

public class StoreGui : MonoBehaviour
{
    public RectTransform m_listRoot = (RectTransform)new GameObject("ItemList").transform;
    public GameObject m_listElement = new("ElementItem");
    public float m_itemSpacing = 30f;
    private Trader m_trader;
    private List<GameObject> m_itemList = new();

    /// <summary>
    /// Unity warns when a MonoBehaviour is made with new and never attaches it to a GameObject;
    /// this stub is meant to be made with new and lays out its list root and row template itself.
    /// </summary>
    public StoreGui()
    {
        m_listRoot.rect = new Rect(400f, 0f);
        ((RectTransform)m_listElement.transform).rect = new Rect(380f, m_itemSpacing);
        m_listElement.SetActive(false);
        m_listElement.AddComponent<Button>();
        m_listElement.AddComponent<UITooltip>();
        Child(m_listElement, "icon");
        Child(m_listElement, "name").AddComponent<TMP_Text>();
        Child(Child(m_listElement, "coins"), "price").AddComponent<TMP_Text>();
    }

    public void Show(Trader trader)
    {
        m_trader = trader;
        FillList();
    }

    public void FillList()
    {
        m_itemList.ForEach(Destroy);
        m_itemList.Clear();
        List<Trader.TradeItem> items = m_trader.GetAvailableItems();
        for (int i = 0; i < items.Count; i++)
        {
            GameObject row = Instantiate(m_listElement, m_listRoot);
            row.SetActive(true);
            ((RectTransform)row.transform).anchoredPosition = new Vector2(10f, -i * m_itemSpacing);
            row.transform.Find("name").GetComponent<TMP_Text>().text = Localization.instance.Localize(items[i].m_prefab?.m_itemData.m_shared.m_name);
            m_itemList.Add(row);
        }

        m_listRoot.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, items.Count * m_itemSpacing);
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
