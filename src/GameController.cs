/*
 * Drives the play session around one deformable toy. It spawns either a random resource toy or the
 * saved sphere under toyParent, hands that body to the deformation solver (and, for the sphere,
 * the save component), and switches between creation, painting and free play by toggling screen
 * objects, solver state, table material and the texture painter. Camera zoom is a slider value
 * mapped to a local Z offset, and toy and camera moves run as coroutines kept in fields so a later
 * call can stop them. EndGame returns to the menu, saves a painted creation, then shows a rate
 * prompt or an ad and calls into Android code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last GameController awakened; other scripts reach the controller through
    /// it.
    /// </summary>
    public static GameController Instance;
    public MeshRenderer table;
    /// <summary>
    /// Index 0 is used for creation, free play and the menu, index 1 while painting, so at least
    /// two entries are needed.
    /// </summary>
    public Material[] tableMaterials;
    public GameObject shadow;
    public Material paintMaterial;
    public Save saver;

    public GameObject bgContainer;
    public GameObject gameContainer;
    public GameObject freeGame;     //экран игры
    public GameObject phase1;     //экран игры
    public GameObject phase2;//экран игры
    public GameObject phase3;//экран игры

    public bool isGame;             //Идет игра     
    public bool isPainting;         //Идет окраска
    public bool isFreeGame;         //идет игра сама 
    public GameObject finger;

    public PsoftExampleScript newSolver;    //скрипт деформации
    public PsoftBody newCurrentToy;       //деформируемый объект

    /// <summary>
    /// 0 marks the sphere; otherwise it is the 1-based resource number of the loaded toy.
    /// </summary>
    public int toyType;
    public int toysAmount = 43;//общее число игрушек

    public GameObject painter;              //сфера с картой обычных нормалей
    public TexturePainter texturePainter;   //скрипт для работы с полотном кисти

    public Transform toyParent;             //Родитель для инстансера
    public GameObject spherePrefab;

    public Camera mainCamera;               //Камера
    public GameObject toyTransform;         //куда перемещать игрушку

    public Vector3 startPos;                // начальная точка перемещения
    public Vector3 endPos;                  // конечная точка перемещения

    //instance of loaded toy
    private GameObject toyInstance;

    // The running toy and camera moves, kept so a later move or game start can stop them.
    private Coroutine toyMove;
    private Coroutine cameraMove;

    public UISlider cameraSlider;           //скрлолбары размера камеры
    public UISlider cameraSlider2;

    private bool isFirstTime = true;

    /// <summary>
    /// Cached and reused by every ad request instead of allocating a new wait each time.
    /// </summary>
    private WaitForSeconds adsDelay = new WaitForSeconds(0.1f);

    IEnumerator InterstAds()
    {
        yield return adsDelay;
        AdMob.Instance.ShowInterstitialBanner();
    }

    /// <summary>
    /// A pending rate-us request wins: it is consumed and its window shown, and no ad is queued
    /// that time. Otherwise an ad is queued only when the AdMob instance exists and neither
    /// tutorial is running.
    /// </summary>
    public void ShowAds()
    {
        if (ShopManager.Instance.isRateUsReady)
        {
            ShopManager.Instance.isRateUsReady = false;
            ShopManager.Instance.rateUsWindow.SetActive(true);
        }
        else
        {
            if (AdMob.Instance && !Tutorial.Instance.isTutorial && !PreTutorial.Instance.isTutorial)
            {
                StartCoroutine(InterstAds());
            }
        }
    }

    public void ResetToy()
    {
        newCurrentToy.ResetMesh();
    }

    //создание фигуры
    public void InstantiateToy(int index)
    {
        // Resource names are 1-based: index 0 loads Toys/new1 and sets toyType to 1.
        toyType = index + 1;

        //если уже была фигура
        if (newCurrentToy)
        {
            // Destroy is deferred to the end of the frame, so the old toy still exists while the
            // new one is created.
            Destroy(newCurrentToy.gameObject);
        }

        toyInstance = Instantiate(Resources.Load("Toys/new" + (index + 1)), toyParent) as GameObject;

        //получаем её параметры деформации
        newCurrentToy = toyInstance.GetComponent<PsoftBody>();
        // The solver deforms whichever body it points at, so it must be repointed after every
        // spawn.
        newSolver.myBody = newCurrentToy;
        shadow.SetActive(true);

        // In shop-coloring mode the toy gets the shared paint material and slot 0's saved texture
        // is loaded into the painter.
        if (UIManager.Instance.isToyShopColoring)
        {
            newCurrentToy.GetComponent<MeshRenderer>().material = paintMaterial;
            texturePainter.LoadTexFromFile(0);
        }
    }

    private void Awake()
    {
        Instance = this;
        // Play screens start hidden until a mode method shows them.
        freeGame.SetActive(false);
        phase1.SetActive(false);
        phase2.SetActive(false);
    }

    /// <summary>
    /// Turns off the finger hint and the painter 0.1 s after Start.
    /// </summary>
    IEnumerator StopAll()
    {
        yield return new WaitForSeconds(0.1f);
        finger.SetActive(false);
        texturePainter.isActive = false;
    }

    /// <summary>
    /// The toy chosen in the shop is painted, with the paint material and slot 0's texture.
    /// </summary>
    public void ActivatePainterForShop()
    {
        InstantiateToy(UIManager.Instance.shopToyIndex);
        // InstantiateToy applies the paint material only if UIManager's shop-coloring flag is
        // already set when this runs.
        texturePainter.isActive = true;
    }

    public void DisablePaintForShop()
    {
        texturePainter.isActive = false;
        // Painting is switched off before the texture is written.
        texturePainter.SaveTexture();
    }

    public void DestroyToy()
    {
        Destroy(newCurrentToy.gameObject);
        // Clearing the reference lets later Instantiate calls skip their destroy step.
        newCurrentToy = null;
        shadow.SetActive(false);
    }

    //создание сферы
    public void InstantiateSphere(int index)
    {
        // toyType 0 marks the sphere; index selects the save slot for mesh, texture and scale.
        toyType = 0;

        //если уже была фигура
        if (newCurrentToy)
        {
            Destroy(newCurrentToy.gameObject);
        }

        toyInstance = Instantiate(spherePrefab, toyParent);

        newCurrentToy = toyInstance.GetComponent<PsoftBody>();
        newSolver.myBody = newCurrentToy;
        // The saver needs the new body before DelayedLoad reads slot data into it.
        saver.body = newCurrentToy;
        // The mesh load waits for end of frame, while the texture and scale below are applied at
        // once.
        StartCoroutine(DelayedLoad(index));
        texturePainter.LoadTexFromFile(index);
        // Scale is stored per slot under "Scale" plus the index; a slot never saved gets 0.25.
        newSolver.SetTransformByScale(PlayerPrefs.GetFloat("Scale" + index, 0.25f));
        shadow.SetActive(true);
    }

    IEnumerator DelayedLoad(int index)
    {
        // The saved mesh is written after the frame ends, then normals are recomputed so lighting
        // matches the loaded shape.
        yield return new WaitForEndOfFrame();
        saver.LoadMySphere(index);
        newCurrentToy.RefreshNormals();
    }

    /// <summary>
    /// Used on first launch: after 0.3 s the default sphere is saved into slot 0, then after
    /// another 0.1 s a random toy replaces it.
    /// </summary>
    IEnumerator DelayedSave()
    {
        yield return new WaitForSeconds(0.3f);
        saver.SaveMySphere(0);
        yield return new WaitForSeconds(0.1f);
        // Random.Range with ints excludes the upper bound, so the index is 0..42 and toyType is
        // 1..43.
        InstantiateToy(Random.Range(0, toysAmount));
    }

    //запуск первой игрушки
    private void Start()
    {
        StartCoroutine(StopAll());
        // A random toy is always spawned first; on first launch the sphere replaces it at once,
        // and DelayedSave then saves slot 0 and swaps back to a random toy.
        InstantiateToy(Random.Range(0, toysAmount));
        // FirstTime defaults to 1 and is set to 0 here, so this branch runs only while that
        // preference is unset.
        if (PlayerPrefs.GetInt("FirstTime", 1) > 0)
        {
            InstantiateSphere(0);
            StartCoroutine(DelayedSave());
            PlayerPrefs.SetInt("FirstTime", 0);
        }
    }

    //перемещение к центру объекта при нажатии во время отображения главного экрана
    public void MoveToCenter()
    {
        if (toyMove != null) StopCoroutine(toyMove);
        // The running move is stopped first so two coroutines never write the position together;
        // the new move always starts from endPos, wherever the toy is.
        toyMove = StartCoroutine(MoveObject(toyTransform, endPos, startPos));
    }

    //перемещение из центра в начальную позицию
    public void MoveFromCenter()
    {
        if (toyMove != null) StopCoroutine(toyMove);
        toyMove = StartCoroutine(MoveObject(toyTransform, startPos, endPos));
    }

    private IEnumerator MoveObject(GameObject go, Vector3 startPos, Vector3 endPos)
    {

        // t grows by 1.5 per second, so a move lasts about 2/3 s; at 60 fps each step is 0.025,
        // about 40 frames. t stops below 1, so the final assignment snaps to endPos.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * 1.5f)
        {
            go.transform.position = Vector3.Lerp(startPos, endPos, t);
            yield return new WaitForEndOfFrame();
        }
        go.transform.position = endPos;
    }

    private IEnumerator MoveObjectLocal(GameObject go, Vector3 startPos, Vector3 endPos)
    {

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * 1.5f)
        {
            // Same timing as MoveObject but in the parent's space; EndGame uses it for the camera.
            go.transform.localPosition = Vector3.Lerp(startPos, endPos, t);
            yield return new WaitForEndOfFrame();
        }
        go.transform.localPosition = endPos;
    }

    //установка масштаба камеры
    public void SetCameraSize(float val)
    {
        newSolver.isActivity = true; //перегружаем масштаб рабочего поля деформаций
        // Z = 2.08 - 0.6 * val: val 0 gives 2.08, 0.5 gives 1.78 (the spot EndGame glides back
        // to), 1 gives 1.48.
        mainCamera.gameObject.transform.localPosition = new Vector3(0, 0.51f, 2.08f - 0.6f * val);
    }

    //сброс камеры на начальную позицию
    public void ResetCameraSize(float val)
    {
        SetCameraSize(val);
        // Both sliders are synced so the UI shows the reset zoom.
        cameraSlider.value = val;
        cameraSlider2.value = val;
    }

    //играть самой
    public void StartFreeGame()
    {
        // Stops EndGame's camera glide, which would otherwise keep overwriting the reset position.
        if (cameraMove != null) StopCoroutine(cameraMove);
        ResetCameraSize(0.5f);
        newSolver.DisableInverse();
        newSolver.ResetFingerSize(0.75f);
        table.material = tableMaterials[0];

        //отключаем первый скрипт (тип вращения точки касания)
        isFreeGame = true;
        // Turning the solver object off and on in the same frame fires its OnDisable and OnEnable
        // handlers.
        newSolver.gameObject.SetActive(false);
        //сброс деформаций
        newSolver.gameObject.SetActive(true);

        freeGame.SetActive(true);
        isGame = true;
        finger.SetActive(true);
        isPainting = false;
    }

    //перекрасить после загрузки
    public void StartRepaint()
    {
        // Re-enters painting on an already loaded toy. The chosen creation's saved paint texture is
        // reloaded onto the paint material.
        newSolver.ResetTimer();
        isFreeGame = false;
        newSolver.gameObject.SetActive(false); //отключаем первый скрипт (тип вращения точки касания)
        newSolver.gameObject.SetActive(true); //сброс деформаций

        phase2.SetActive(true);
        phase3.SetActive(true);
        isGame = true;
        texturePainter.isActive = true;

        if (cameraMove != null) StopCoroutine(cameraMove);
        ResetCameraSize(0.5f);
        texturePainter.SetBrushMode(Painter_BrushMode.PAINT);
        table.material = tableMaterials[1];
        isPainting = true;
        texturePainter.SetEraser();

        newCurrentToy.GetComponent<MeshRenderer>().material = paintMaterial;
        // UIManager's creationIndex picks the shop entry; that entry's created item holds the
        // texture slot to load.
        texturePainter.LoadTexFromFile(ShopManager.Instance.shopCreated[UIManager.Instance.creationIndex].createdItem.creationIndex);
        newCurrentToy.RefreshNormals();
    }

    public void StartCreation()
    {
        MoveToCenter();
        // The tutorial's size of 1 overrides the 0.5 set just before.
        newSolver.ResetFingerSize(0.5f);
        if(Tutorial.Instance.isTutorial)
            newSolver.ResetFingerSize(1f);
        newSolver.ResetTimer();
        table.material = tableMaterials[0];

        isFreeGame = false;
        newSolver.gameObject.SetActive(false); //отключаем первый скрипт (тип вращения точки касания)
        newSolver.gameObject.SetActive(true); //сброс деформаций

        phase1.SetActive(true);
        finger.SetActive(true);
        // Each creation starts from slot 0's sphere; its saved mesh arrives after the frame ends
        // through DelayedLoad.
        InstantiateSphere(0);                  //сфера новая

        newSolver.ResetSquishSize(0.5f);
        isGame = true;
        // Painting stays off while shaping; StartPainting turns it on.
        texturePainter.isActive = false;
    }

    //поставили на конвейер
    public void StartPainting()
    {
        if (cameraMove != null) StopCoroutine(cameraMove);
        ResetCameraSize(0.5f);
        texturePainter.SetBrushMode(Painter_BrushMode.PAINT);
        table.material = tableMaterials[1];
        if (Tutorial.Instance.isTutorial)
        {
            // Tutorial screen 5 opens after 5.15 s, while the block layer shows at once.
            Tutorial.Instance.OpenScreen(5,true,5.15f);
            Tutorial.Instance.block.SetActive(true);
        }
        isPainting = true;
        texturePainter.isActive = true;
        finger.SetActive(false);
        texturePainter.SetEraser();
        UIManager.Instance.paintDelay.SetActive(true);
        newCurrentToy.RefreshNormals();
    }

    //выход в меню по завершении игры
    public void EndGame()
    {
        // Glides the camera back to Z 1.78, the position SetCameraSize gives for 0.5; the
        // coroutine is kept so a new game can stop it.
        cameraMove = StartCoroutine(MoveObjectLocal(mainCamera.gameObject, mainCamera.transform.localPosition, new Vector3(0f, 0.51f, 1.78f)));
        table.material = tableMaterials[0];

        bgContainer.SetActive(true);
        newSolver.gameObject.SetActive(true);
        gameContainer.SetActive(false);
        freeGame.SetActive(false);
        phase1.SetActive(false);
        phase2.SetActive(false);
        isGame = false;

        UIManager.Instance.menuLogin.SetActive(true);
        UIManager.Instance.SetIsShopColoring(false);

        // isPainting picks the exit: a painted creation is saved and ads follow; otherwise tap
        // counters are reset and tutorial state may redirect the menu.
        if (isPainting)
        {
            ShopManager.Instance.SaveCreation();
            UIManager.Instance.btnCollection.SetActive(true);
            UIManager.Instance.ActivateDecalEditor(false);
            isPainting = false;
            // Screen 9 opens only if the tutorial has not reached it yet.
            if (Tutorial.Instance.currentScreen < 9 && Tutorial.Instance.isTutorial)
            {
                Tutorial.Instance.OpenScreen(9,true,2.15f);
                Tutorial.Instance.block.SetActive(true);
            }

            newCurrentToy.RefreshNormals();

            // ShowAds may show the rate window instead of an ad; ShowAds2 runs either way.
            ShowAds();
            ShowAds2();
        }
        else
        {
            newSolver.xTaps = 0;
            newSolver.x50 = 1;
            // Past screen 9, the tutorial continues in the collection menu at screen 11 instead of
            // the login menu.
            if(Tutorial.Instance.currentScreen > 9 && Tutorial.Instance.isTutorial)
            {
                UIManager.Instance.menuLogin.SetActive(false);
                UIManager.Instance.menuCollection.SetActive(true);
                Tutorial.Instance.OpenScreen(11);
            }

            // Once the pre-tutorial is past its first screen, exit goes to the luxury shop and
            // calls CallMePls on the second shop toy's item.
            if(PreTutorial.Instance.currentScreen > 0 && PreTutorial.Instance.isTutorial)
            {
                UIManager.Instance.menuLogin.SetActive(false);
                UIManager.Instance.menuLuxury.SetActive(true);
                UIManager.Instance.InitLuxuryShop();
                ShopManager.Instance.shopToys[1].newToyItem.CallMePls();
            }
        }

        texturePainter.isActive = false;
        finger.SetActive(false);
    }

    AndroidJavaObject GetUnityPlayerActivity()
    {

        // Only the class handle is disposed here; the returned activity belongs to the caller,
        // which disposes it.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

    }

    private void ShowAds2()
    {
        // Every exception from the Java call is caught and ignored, so EndGame finishes whether or
        // not the call succeeds.
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.dallerix.funny.slimetoysforkids.utils.CommunicateWithRemote"))
            using (AndroidJavaObject activity = GetUnityPlayerActivity())
            {
                jc.CallStatic("EndGame", activity);
            }
        }
        catch (System.Exception) { }
    }
}
