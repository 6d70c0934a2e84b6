/*
 * Drives a gallery cell for one saved creation. On Start it loads the portrait
 * Shot{creationIndex}.jpg from persistent data and shows it as the cell's sprite. Clicking the
 * cell reopens the creation and shows the creation and collection buttons. PlayerPrefs
 * "Type{creationIndex}" picks what is rebuilt: 0 rebuilds a sphere, and any other value loads the
 * toy at index type minus one with the paint material and saved texture.
 */
using UnityEngine;

public class CreatedItem : MonoBehaviour
{
    public int creationIndex;
    public int arrayIndex;
    public UI2DSprite mySprite;
    public bool isSold;

    private ShopManager.ShopCreated shopCreated;

    private void Start()
    {
        shopCreated = ShopManager.Instance.shopCreated[arrayIndex];

        Texture2D portrait = GameController.Instance.texturePainter
            .LoadPortrait(Application.persistentDataPath + "/Shot" +
            creationIndex + ".jpg");

        // If no portrait loads, the cell keeps its existing sprite.
        if(portrait)
        mySprite.sprite2D = Sprite.Create(portrait, 
            new Rect(0, 0, portrait.width, portrait.height), Vector2.zero);
    }

    /// <summary>
    /// ChooseMe gives outside code the same behaviour as a tap on the cell.
    /// </summary>
    public void ChooseMe()
    {
        OnClick();
    }

    private void OnClick()
    {
        if (arrayIndex == 0)
            UIManager.Instance.TweenCreationPortrait(arrayIndex);

        UIManager.Instance.UntweenCreationPortrait(arrayIndex);

        int toyType = PlayerPrefs.GetInt("Type" + creationIndex, 0);

        if(toyType == 0)
            GameController.Instance.InstantiateSphere(creationIndex);
        else
        {
            // Worked example: a stored type of 3 instantiates toy 2.
            GameController.Instance.InstantiateToy(toyType - 1);

            GameController.Instance.newCurrentToy.GetComponent<MeshRenderer>()
                .material = GameController.Instance.paintMaterial;

            GameController.Instance.texturePainter.
                LoadTexFromFile(creationIndex);
        }

        UIManager.Instance.ShowCreationButtons(arrayIndex);
        UIManager.Instance.ShowCollectionButtons(true);

        SoundPlayer.Instance.PlaySound(SoundPlayer.Instance
            .sounds["SwitchPhoto"]);
    }
}
