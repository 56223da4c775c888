/*
 * One slot in the dungeon item grid. setItem loads the item's sprite, shows its count and reads
 * its info from XML. showItemDetail stores idx as HeroShopController's selection and opens the
 * shared detail panel with that info.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonItemBoxController : MonoBehaviour
{
    public int idx;
    public int cnt;
    public string id;
    public Image itemImg;
    public Text itemCnt;
    public ItemControl.ItemInfo itemInfo;
    
    public void setItem(string itemId)
    {
        id = itemId;
        // Loads a SpriteRenderer from Resources at "Item/<id>" and takes its sprite for the UI
        // image.
        SpriteRenderer imgResource = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", itemId));
        itemImg.sprite = imgResource.sprite;
        setItemCnt();
        itemInfo = XmlLoader.setItemInfoByXml(itemId);
    }

    public void setItemCnt()
    {
        itemCnt.text = cnt.ToString();
        // The outline is blue when at least one item is held, and black at zero or below.
        if(cnt > 0)
        {
            itemCnt.GetComponent<Outline>().effectColor = new Color(0, 0, 1);
        }else
        {
            itemCnt.GetComponent<Outline>().effectColor = new Color(0, 0, 0);
        }
    }

    public void showItemDetail()
    {
        DungeonItemController.instance.sellBtn.interactable = true;
        DungeonItemController.instance.upgradeBtn.interactable = true;
        // The quantity stepper reads selectItemIdx to find this box's cnt as its upper limit.
        HeroShopController.instance.selectItemIdx = idx;
        DungeonItemController.instance.itemDetail.setItemDetail(itemInfo, idx);
        DungeonItemController.instance.itemDetail.gameObject.SetActive(true);
    }
}
