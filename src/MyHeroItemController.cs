using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
/// <summary>
/// One inventory slot box. cnt has to be set before setItem, because setItem prints it.
/// </summary>
public class MyHeroItemController : MonoBehaviour
{
    public int idx;//고유정보
    public int cnt;//보유한 갯수
    public string id;//문자열로 이루어진 아이디 정보
    public Image itemImg;//아이템 이미지
    public Text itemCnt;//아이템 갯수를 출력하기 위한 문자열저장
    public ItemControl.ItemInfo itemInfo;//아이템의 정보

    public void setItem(string itemId)//아이템의 아이디에 따른 정보 설정
    {
        id = itemId;

        // The sprite is taken from a SpriteRenderer prefab under Resources/Item, named by the item
        // id.
        SpriteRenderer img = Resources.Load<SpriteRenderer>(string.Format("Item/{0}", itemId));
        itemImg.sprite = img.sprite;

        itemCnt.text = cnt.ToString();
        XmlLoader.setLoadFrom("XML/Item");
        itemInfo = XmlLoader.setItemInfoByXml(itemId);//각 아이템 종류 설정
    }
    public void showItemDetail(bool isUn)
    {
        // Passes idx, the box's position after the gold sort in LoadItems.
        MyHeroesController.instance.itemDetail.setItemDetail(itemInfo, idx);//idx를 넘겨준다.
        MyHeroesController.instance.itemDetail.unEquipBtn.SetActive(false);
        if (MyHeroesController.instance.itemDetail.equipItem)
        {
            if (!ObscuredPrefs.GetBool("tuto_heroes")&&id.Equals("woodSword"))
            {
                TutorialController.instance.showTutoPanel();
                TutorialController.instance.pointObj.gameObject.SetActive(true);
            }
            MyHeroesController.instance.itemDetail.equipBtn.GetComponent<Button>().interactable = true;
        }
        else//장착 불가
        {
            MyHeroesController.instance.itemDetail.equipBtn.GetComponent<Button>().interactable = false;
        }
        // isUn shows the unequip button for an item that is already equipped; otherwise it stays
        // hidden.
        if (isUn)//만약 장착되어있는 경우 장착해제 버튼을 활성화 한다
        {
            MyHeroesController.instance.itemDetail.unEquipBtn.SetActive(true);
        }
    }
}
