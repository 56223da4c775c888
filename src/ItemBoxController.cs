/*
 * One inventory slot: shows an item's sprite and count and, when picked, highlights itself and
 * hands its index and details to HeroShopController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemBoxController : MonoBehaviour
{
    /// <summary>
    /// Shared by all slots; holds the last highlighted image so that picking a new slot resets the
    /// old one to white.
    /// </summary>
    public static Image beforImg = null;
    public int idx;
    public int cnt;
    public string id;
    public Image itemImg;
    public Text itemCnt;

    public ItemControl.ItemInfo itemInfo;

    public void setItem(string itemId)
    {
        id = itemId;
        // The sprite is taken from a SpriteRenderer asset under Resources at Item/{itemId}.
        SpriteRenderer sprite = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", itemId));
        itemImg.sprite = sprite.sprite;
        setItemCnt();
        itemInfo = XmlLoader.setItemInfoByXml(itemId);
    }
    public void setItemCnt()
    {
        itemCnt.text = cnt.ToString();
        // The count outline is blue while the item is held and black at zero.
        if (cnt > 0)
            itemCnt.GetComponent<Outline>().effectColor = new Color(0, 0, 1);
        else
            itemCnt.GetComponent<Outline>().effectColor = new Color(0, 0, 0);
    }

    public void showItemDetail()
    {
        if (beforImg)
            beforImg.color = new Color(1f, 1f, 1f);
        beforImg = GetComponent<Image>();
        beforImg.color = new Color(0, 0.7f, 1);
        HeroShopController.instance.buyBtn.interactable = true;
        HeroShopController.instance.SellBtn.interactable = true;

        HeroShopController.instance.selectItemIdx = idx;
        HeroShopController.instance.itemDetail.setItemDetail(itemInfo, idx);       
    }
}
