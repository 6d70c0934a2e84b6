/*
 * Lets the player paint on a mesh by casting a ray from the pointer onto a MeshCollider, turning
 * the hit UV into a local position under brushContainer, and spawning a sprite splat or a decal
 * object there. Once enough objects pile up, or when the eraser or a save is requested,
 * SaveTexture reads canvasTexture into a Texture2D, assigns it to baseMaterial and destroys the
 * spawned objects. The saving flag blocks painting from the time a bake is scheduled until
 * ShowCursor runs 0.1 s after SaveTexture. In editor mode the newest decal follows the frame's
 * position, scale and rotation, which RamkaDragger feeds in. Slots are written as JPG files in
 * persistentDataPath and read back by index. Start caches the UIManager, SoundPlayer and Tutorial
 * singletons, so methods that use them need Start to have run first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;
using System.Collections.Generic;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using Debug = UnityEngine.Debug;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Pet;
using Firebase.Analytics;


public class TexturePainter : MonoBehaviour {
	private float brushSize = 1f;
	/// <summary>
	/// When brushCounter reaches this value, DoAction hides the cursor and schedules SaveTexture.
	/// </summary>
	private int MAX_BRUSH_COUNT = 1000;

	public Ramka ramka;
	public bool isEditor = false;
	/// <summary>
	/// Recomputed every non-editor frame: it is true when the pointer ray hits a MeshCollider
	/// within 200 units. DoAction clears it when a decal is placed.
	/// </summary>
	public bool isActivity = false;
	public GameObject brushCursor;
	public GameObject brushContainer;
	public Camera sceneCamera;
	public Camera canvasCam;
	public Sprite cursorPaint;
	public Sprite cursorDecal;
	public RenderTexture canvasTexture;
	public Texture2D textureToLoad;
	public Material baseMaterial;

	Painter_BrushMode mode = Painter_BrushMode.PAINT;

    Color brushColor;
    /// <summary>
    /// Counts DoAction calls since the last bake, misses included. It also pushes each new object
    /// further back: with brushCounter at 9, the object sits at local z -0.009.
    /// </summary>
    int brushCounter = 0;

	bool saving = false;
	private bool isTutColor = true;
	private bool isDecColor = true;

	[Space(10)]
	public GameObject brushPrefab;
	public GameObject decalPrefab;

	private SoundPlayer soundPlayer;
	private UIManager uiManager;
	private Tutorial tutorial;
	/// <summary>
	/// Counts paint splats placed. Update advances the tutorial on mouse release once this count
	/// reaches 25.
	/// </summary>
	private int tutColors;

	public void SetBrushColor(Color col)
	{
		brushColor = col;
	}
		
	/// <summary>
	/// Switches to white paint and bakes right away, so strokes made so far are fixed into the
	/// material before erasing starts.
	/// </summary>
	public void SetEraser()
	{
		SetBrushMode(Painter_BrushMode.PAINT);
		SetBrushColor(Color.white);
		uiManager.CheckColor(0);
		SaveTexture();
	}

	void Awake ()
	{
        brushColor = Color.white;
	}


	// Use this for initialization
	void Start()
	{
		soundPlayer = SoundPlayer.Instance;
		uiManager = UIManager.Instance;
		tutorial = Tutorial.Instance;
	}


	public bool isActive = false;

    void Update()
    {

		if (isEditor)
		{
			brushCursor.SetActive(false);
			UpdateDecalPos();
		}
		else
		{
			isActivity = false;

			RaycastHit hit;
			Ray ray = sceneCamera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, 200))
			{
				var meshCollider = hit.collider as MeshCollider;
				if (meshCollider != null)
				{
					isActivity = true;
				}
			}

			if (Input.GetMouseButton(0) && isActive && !uiManager.isAnyPopup)
			{
				// Paint fires on every frame the button is held.
				if (mode == Painter_BrushMode.PAINT)
				{
					DoAction();
				}
				UpdateBrushCursor();
			}
			else if (Input.GetMouseButtonUp(0) && isActive && !uiManager.isAnyPopup)
			{
				if(tutColors >= 25)
				{
					if(isTutColor)
					{
						tutorial.NextScreen(false);
						isTutColor = false;
					}
				}

				// A decal is placed only once per click, on release.
				if (mode == Painter_BrushMode.DECAL)
				{
					DoAction();
				}
				UpdateBrushCursor();
			}
			else
			{
				brushCursor.SetActive(false);
			}
		}
    }

	private void DoAction()
	{
		if (saving)
			return;
		
		Vector3 uvWorldPosition = Vector3.zero;
		// A miss still increments brushCounter below, so the bake threshold counts attempts, not
		// placed objects.
		if (HitTestUVPosition(ref uvWorldPosition))
		{
			GameObject brushObj;
			if (mode == Painter_BrushMode.PAINT)
			{
				tutColors++;
				//just paint a splat, something undone like pixel manipulations
				brushObj = Instantiate(brushPrefab);
				brushObj.GetComponent<SpriteRenderer>().color = brushColor;
			}
			else
			{
				brushObj = Instantiate(decalPrefab);

				//handle current decal
				currentDecal = brushObj;
				// Decals are kept in placement order, so DeleteCurrentDecal can pop the last one.
				decals.Add(currentDecal);
				// ramkaCursor holds the screen point that HitTestUVPosition stored just above, so
				// the frame starts at the click point.
				ramka.ResetPos(ramkaCursor);
				uiManager.ActivateDecalEditor(true);
				isActivity = false;
				ResetAllSliders();
				soundPlayer.PlaySound(soundPlayer.sounds["Sticker"]);
				if(isDecColor)
				{
					tutorial.NextScreen(false);
					isDecColor = false;
				}
			}

			// This splat's color was assigned above, so the alpha set here affects later splats.
			// For example, brushSize 0.3 gives alpha 0.6.
			brushColor.a = brushSize * 2;
			//assign as child to container
			brushObj.transform.parent = brushContainer.transform;

			//keeps the UVmap positioning intact
			brushObj.transform.localPosition = new Vector3(uvWorldPosition.x, uvWorldPosition.y, -0.001f * brushCounter);

			brushObj.transform.localScale = Vector3.one * brushSize;
		}
		brushCounter++;

        if (brushCounter >= MAX_BRUSH_COUNT)
        {
            brushCursor.SetActive(false);
            saving = true;
            Invoke("SaveTexture", 0.1f);
        }
    }

    void UpdateBrushCursor()
    {
        Vector3 uvWorldPosition = Vector3.zero;
        if (HitTestUVPosition(ref uvWorldPosition) && !saving)
        {
            brushCursor.SetActive(true);
            // The UV offset is relative to the container, so the container's world position is
            // added.
            brushCursor.transform.position = uvWorldPosition + brushContainer.transform.position;
        }
        else
        {
            brushCursor.SetActive(false);
        }
    }

	GameObject currentDecal;
	/// <summary>
	/// RamkaDragger writes these values, and UpdateDecalPos reads them every editor frame.
	/// </summary>
	Vector3 ramkaPos, ramkaScale;
	float rotZ;

	private void UpdateDecalPos()
	{
		Vector3 uvWorldPosition = Vector3.zero;
		if (RamkaTestUVPosition(ref uvWorldPosition) && !saving)
		{
			if (currentDecal)
			{
				//update its position while ramka is changing
				currentDecal.transform.localPosition = new Vector3(uvWorldPosition.x, uvWorldPosition.y, currentDecal.transform.localPosition.z);
				currentDecal.transform.localScale = ramkaScale * brushSize;
				// The -90 offset matches the -90 rotation that SetBrushMode gives the cursor in
				// decal mode.
				currentDecal.transform.localEulerAngles = new Vector3(0, 0, -90+rotZ);
			}
		}
	}

	public void RamkaDragger(Vector3 pos, Vector3 scale, float rot)
	{
		ramkaPos = pos;
		ramkaScale = scale;
		rotZ = rot;
	}

	/// <summary>
	/// Works like HitTestUVPosition, but casts from the frame's screen position and leaves
	/// ramkaCursor untouched.
	/// </summary>
	private bool RamkaTestUVPosition(ref Vector3 uvWorldPosition)
	{
		RaycastHit hit;
		Vector3 cursorPos = new Vector3(ramkaPos.x, ramkaPos.y, 0);
		Ray cursorRay = sceneCamera.ScreenPointToRay(cursorPos);
		if (Physics.Raycast(cursorRay, out hit, 200))
		{
			MeshCollider meshCollider = hit.collider as MeshCollider;
			if (meshCollider == null || meshCollider.sharedMesh == null)
				return false;

			Vector2 pixelUV = new Vector2(hit.textureCoord.x, hit.textureCoord.y);
			// Shifts the 0..1 UV by the orthographic size. With size 0.5, UV (0.75, 0.2) becomes
			// (0.25, -0.3).
			uvWorldPosition.x = pixelUV.x - canvasCam.orthographicSize;//To center the UV on X
			uvWorldPosition.y = pixelUV.y - canvasCam.orthographicSize;//To center the UV on Y
			uvWorldPosition.z = 0.0f;
			return true;
		}
		else
		{
			return  false;
		}
	}

	Vector3 ramkaCursor;

    private bool HitTestUVPosition(ref Vector3 uvWorldPosition)
	{
		RaycastHit hit;
		Vector3 cursorPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
		// This is recorded even when the raycast misses.
		ramkaCursor = cursorPos;
		Ray cursorRay = sceneCamera.ScreenPointToRay(cursorPos);
        if (Physics.Raycast(cursorRay, out hit, 200))
        {
            MeshCollider meshCollider = hit.collider as MeshCollider;
            // textureCoord is only meaningful for a MeshCollider with a mesh, so any other hit
            // counts as a miss.
            if (meshCollider == null || meshCollider.sharedMesh == null)
                return false;

            Vector2 pixelUV = new Vector2(hit.textureCoord.x, hit.textureCoord.y);
            uvWorldPosition.x = pixelUV.x - canvasCam.orthographicSize;//To center the UV on X
            uvWorldPosition.y = pixelUV.y - canvasCam.orthographicSize;//To center the UV on Y
            uvWorldPosition.z = 0.0f;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clears the canvas: it destroys every splat and decal and sets the material's texture to
    /// null.
    /// </summary>
    public void LoadTexture()
    {
        textureToLoad = null;
        brushCounter = 0;

        foreach (Transform t in brushContainer.transform)
        {
            Destroy(t.gameObject);
        }

		decals.Clear();

		uiManager.ActivateDecalEditor(false);

        baseMaterial.mainTexture = textureToLoad;
    }

	public Texture2D SaveTexture()
	{
		brushCounter = 0;

		// ReadPixels reads from the active render texture, so canvasTexture must be made active
		// first. It is reset to null afterward.
		RenderTexture.active = canvasTexture;
		// RGB24 has no alpha channel, so the baked image is opaque.
		Texture2D tex = new Texture2D(canvasTexture.width, canvasTexture.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, canvasTexture.width, canvasTexture.height), 0, 0);
		tex.Apply();

		RenderTexture.active = null;

		// The baked image replaces the material texture before the objects that produced it are
		// destroyed.
		baseMaterial.mainTexture = tex;

		foreach (Transform t in brushContainer.transform)
		{
			Destroy(t.gameObject);
		}

		decals.Clear();

		// Keeps saving set for 0.1 s, which blocks DoAction and the cursor in the meantime.
		Invoke("ShowCursor", 0.1f);

		return tex;
	}

	public void SaveMyTex(int index)
	{
		// The slot index names both files in persistentDataPath: Shot{index}.jpg for the screen
		// capture and Tex{index}.jpg for the baked texture.
		StartCoroutine(Capturescreenshot(Application.persistentDataPath + "/Shot" + index + ".jpg"));
		SaveTexToFile(SaveTexture(), Application.persistentDataPath + "/Tex" + index + ".jpg");
	}


	IEnumerator SaveTextureToFile(Texture2D savedTexture)
	{
		brushCounter = 0;
		// Writes a PNG under Assets/Resources/UserCanvas in the working directory, creating the
		// folder if needed.
		string fullPath = System.IO.Directory.GetCurrentDirectory() + "\\Assets\\Resources\\UserCanvas\\";

		// Encode texture into PNG 
		var bytes = savedTexture.EncodeToPNG();
		string fileName = "CanvasTextureSaved.png";
		if (!System.IO.Directory.Exists(fullPath))
			System.IO.Directory.CreateDirectory(fullPath);

		System.IO.File.WriteAllBytes(fullPath + fileName, bytes);
		UnityEngine.Debug.Log("<color=orange>Saved Successfully!</color>" + fullPath + fileName);

		yield return null;
	}

	void ShowCursor()
	{
		saving = false;
	}

	public Painter_BrushMode GetBrushMode()
    {
        return mode;
    }

	public void SetBrushMode(Painter_BrushMode brushMode)
    {
		mode = brushMode;
		// Paint uses an upright cursor. Decal mode swaps the sprite and rotates it -90 to match
		// placed decals.
		brushCursor.GetComponent<SpriteRenderer>().sprite = brushMode == Painter_BrushMode.PAINT ? cursorPaint : cursorDecal;
		brushCursor.transform.localRotation = brushMode == Painter_BrushMode.PAINT ? Quaternion.Euler(0,0,0) : Quaternion.Euler(0,0,-90);
		if (brushMode == Painter_BrushMode.PAINT)
		{
			uiManager.ActivateDecalEditor (false);
		}
	}

    public void SetBrushSprite(Sprite sprite)
    {
        brushCursor.GetComponent<SpriteRenderer>().sprite = sprite;
        // Setting the sprite on the prefab's renderer means decals spawned later use it.
        decalPrefab.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    public void SetBrushSize(float newBrushSize)
    {
        brushSize = newBrushSize;
        brushCursor.transform.localScale = Vector3.one * brushSize;
    }

	public void ApplyCurrentDecal()
	{
		uiManager.ActivateDecalEditor (false);

		uiManager.SetIsPopup (true);
		uiManager.SetIsPopup (false);
		
	}

	/// <summary>
	/// Pops the newest list entry, destroys currentDecal, and makes the new last entry current.
	/// With decals [A, B] and B current, B is destroyed and A becomes current.
	/// </summary>
	public void DeleteCurrentDecal()
	{
		uiManager.ActivateDecalEditor (false);
		uiManager.SetIsPopup (true);
		uiManager.SetIsPopup (false);

		if (decals.Count > 0)
		{
			decals.RemoveAt(decals.Count-1);

		}
		if (currentDecal)
		{
			Destroy(currentDecal);
		}
		ResetAllSliders();

		if (decals.Count > 0)
		{
			currentDecal = decals [decals.Count - 1];
		}
		else
		{
			currentDecal = null;
		}
	}
		

	public List<GameObject> decals = new List<GameObject> ();

	public UISlider xScale;
	public UISlider yScale;
	public UISlider zRot;

	public void ResetAllSliders()
	{
		//scale sliders for scaling and rotation 

		xScale.value = 1f;
		yScale.value = 1f;
		zRot.value = 1f;
	}
	

	//=================================================================
	//=================================================================
	//=================================================================



	IEnumerator Capturescreenshot(String path)
	{
		//wait for graphics to render
		yield return new WaitForEndOfFrame();
		// The login menu is hidden for the capture and shown again afterward.
		uiManager.menuLogin.SetActive(false);
		yield return new WaitForEndOfFrame();

		//create a texture to pass to encoding
		Texture2D texture;
		// Captures a square 3/4 of the screen width, offset by width/8 and height/4. On a
		// 1080x1920 screen this is 810x810 starting at (135, 480).
		texture = new Texture2D(Screen.width * 3 / 4, Screen.width*3/4, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(Screen.width/8, Screen.height/4, Screen.width * 3 / 4, Screen.width * 3 / 4), 0, 0, false);
		texture.Apply();

		//encode texture into JPG
		byte[] bytes = texture.EncodeToJPG(25);

		//save to file
		System.IO.File.WriteAllBytes(path, bytes);
		yield return new WaitForEndOfFrame();
		uiManager.menuLogin.SetActive(true);
	}

	public void SaveTexToFile(Texture2D any, string filePath)
	{
		SaveAsTexture2D (any, filePath);
	}

	public void LoadTexFromFile(int index)
	{
		string fullPath = Application.persistentDataPath + "/Tex" + index + ".jpg";
		textureToLoad = LoadAsTexture2D(fullPath);
		baseMaterial.mainTexture = textureToLoad;
	}
			

	public void SaveAsTexture2D(Texture2D any, string filePath)
	{
		// JPG quality 35. Like the screenshot, the file has no alpha.
		byte[] bytes = any.EncodeToJPG(35);

		File.WriteAllBytes(filePath, bytes);
	}
	//send back the texture obtained: Not so useful, though for portrait;
	public Texture2D LoadPortrait(string filePath)
	{
		return LoadAsTexture2D (filePath);
	}

    /// <summary>
    /// Returns null if the file is missing, and LoadTexFromFile then assigns that null to the
    /// material. LoadImage resizes the 2x2 placeholder to the image's size.
    /// </summary>
    public static Texture2D LoadAsTexture2D(string filePath)
    {
		Texture2D texture2D = null;

        if (File.Exists(filePath))
        {
            byte[] bytes = File.ReadAllBytes(filePath);
            texture2D = new Texture2D(2, 2);
            texture2D.LoadImage(bytes);
        }
        return texture2D;
    }
}
