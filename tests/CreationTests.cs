/*
 * Drives the creation screen through clicks and touches and checks the toy's mesh, the painter's
 * strokes and stickers, the sliders, and what a save writes to disk. Most tests begin with
 * StartCreation, which confirms the creation mode and lets one second pass. VertexUnderMiddle then
 * ray-casts through the screen centre to find the mesh vertex that a touch there will move.
 * Unity's mesh.vertices returns a new array on each read, so Vertices gives independent
 * before-and-after snapshots to compare.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CreationTests : TestGame
{
    static readonly Vector3 middle = new Vector3(540, 960, 0);

    public CreationTests()
    {
        SkipTutorials();
    }

    void StartCreation()
    {
        Click("BtnCreate");
        Click("ModeYes");
        Engine.RunSeconds(1f);
    }

    static Vector3[] Vertices()
    {
        return GameController.Instance.newCurrentToy.mesh.vertices;
    }

    /// <summary>The vertex nearest the point under the middle of the screen, in the toy's mesh.</summary>
    static int VertexUnderMiddle()
    {
        RaycastHit hit;
        Physics.Raycast(Camera.main.ScreenPointToRay(middle), out hit);
        // The hit point is moved into the toy's local space because mesh vertices are stored in
        // local coordinates, and the distance search is done there.
        Vector3 local = hit.transform.InverseTransformPoint(hit.point);
        Vector3[] v = Vertices();
        int nearest = 0;
        // A linear scan that keeps the closest vertex so far. Only a strictly smaller distance
        // replaces it, so on a tie the lower index wins.
        for (int i = 1; i < v.Length; i++)
            if (Vector3.Distance(v[i], local) < Vector3.Distance(v[nearest], local)) nearest = i;
        return nearest;
    }

    /// <summary>
    /// Presses at from and sends OnPress true to the named object by hand. It then moves the
    /// pointer to `to` for three frames before sending OnPress false and releasing, so the object
    /// sees both the start and the end of the drag.
    /// </summary>
    static void PressOn(string name, Vector2 from, Vector2 to)
    {
        GameObject target = GameObject.Find(name);
        Engine.Press(from);
        target.SendMessage("OnPress", true);
        Engine.Frame();
        Engine.Press(to);
        Engine.RunFrames(3);
        target.SendMessage("OnPress", false);
        Engine.Release();
        Engine.Frame();
    }

    [Fact]
    public void ASquishedPaintedStickeredSlimeIsKeptInTheCollection()
    {
        StartCreation();
        int pressed = VertexUnderMiddle();
        Vector3[] before = Vertices();
        Touch(middle.x, middle.y, 10);
        Vector3[] after = Vertices();
        // The touched vertex must end at least 0.01 closer to the toy's origin, while vertex 0 is
        // expected not to move.
        Assert.True(after[pressed].magnitude < before[pressed].magnitude - 0.01f);
        Assert.Equal(before[0], after[0]);

        Click("BtnToPaint");
        Click("Color2");
        RaycastHit hit;
        // The ray is cast before painting so its texture coordinate can be compared with the
        // stroke the touch leaves.
        Physics.Raycast(Camera.main.ScreenPointToRay(middle), out hit);
        Touch(middle.x, middle.y, 5);
        Transform container = GameController.Instance.texturePainter.brushContainer.transform;
        Transform stroke = container.GetChild(container.childCount - 1);
        // Strokes sit in the brush container offset by half. A hit at UV (0.7, 0.4) is expected at
        // local (0.2, -0.1), checked to three decimal places.
        Assert.Equal(hit.textureCoord.x - 0.5f, stroke.localPosition.x, 3);
        Assert.Equal(hit.textureCoord.y - 0.5f, stroke.localPosition.y, 3);
        // Color2 is expected to paint red: full red and no green.
        Assert.Equal(new Color(1, 0, 0).r, stroke.GetComponent<SpriteRenderer>().color.r);
        Assert.Equal(0f, stroke.GetComponent<SpriteRenderer>().color.g);

        Click("Custom1");
        Touch(middle.x, middle.y, 1);
        TexturePainter painter = GameController.Instance.texturePainter;
        GameObject decal = painter.decals[0];
        Assert.True(scene.Find("DecalEditor").activeSelf);
        Vector3 start = decal.transform.localPosition;
        // Dragging corner handle 3 by 100 pixels in x and y should both enlarge the sticker past
        // scale 1.2 and move it.
        PressOn("Corner3", new Vector2(640, 1060), new Vector2(740, 1160));
        Assert.True(decal.transform.localScale.x > 1.2f);
        Assert.NotEqual(start, decal.transform.localPosition);
        Click("BtnApply");
        Assert.False(painter.isEditor);

        System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
        // From here on every engine log line is captured, so the save can be checked for errors.
        Engine.log = log.Add;
        Click("BtnDone");
        Engine.RunSeconds(0.5f);
        Vector3[] shape = Vertices();
        // Saving the first creation writes both its texture and its screenshot, numbered 1, into
        // the save folder.
        Assert.True(File.Exists(Path.Combine(saveFolder, "Tex1.jpg")) && File.Exists(Path.Combine(saveFolder, "Shot1.jpg")));
        Assert.DoesNotContain(log, l => l.StartsWith("Error"));
        Assert.True(scene.Find("BtnCollection").activeSelf);

        Start();
        Assert.Single(ShopManager.Instance.shopCreated);
        // ChooseMe is called directly on the restored entry. One frame later the pressed vertex
        // must match the saved one, which shows the squish was stored with the creation.
        ShopManager.Instance.shopCreated[0].createdItem.ChooseMe();
        Engine.Frame();
        Assert.Equal(shape[pressed], Vertices()[pressed]);
    }

    [Fact]
    public void InverseSquishPullsOutAndTouchesDoNothingWhilePaintingOrUnderTheFader()
    {
        StartCreation();
        int pressed = VertexUnderMiddle();
        // Inverse mode pushes the touched vertex outwards, so its distance from the origin must
        // grow by more than 0.005.
        Click("BtnInverse");
        float before = Vertices()[pressed].magnitude;
        Touch(middle.x, middle.y, 10);
        Assert.True(Vertices()[pressed].magnitude > before + 0.005f);

        Vector3[] shape = Vertices();
        // While the tutorial background fader is active, and later in paint mode, the same touch
        // must leave every vertex unchanged.
        Tutorial.Instance.bgFader.SetActive(true);
        Touch(middle.x, middle.y, 10);
        Assert.Equal(shape, Vertices());
        Tutorial.Instance.bgFader.SetActive(false);
        Click("BtnToPaint");
        Touch(middle.x, middle.y, 10);
        Assert.Equal(shape, Vertices());
    }

    [Fact]
    public void SlidersSetFingerRadiusToyScaleAndZoomWhichPaintingResets()
    {
        StartCreation();
        // Each slider set to its maximum maps to a fixed value: finger impact scale 1, toy scale
        // 0.3 and camera z 1.48. Entering paint mode then moves the camera to z 1.78 even though
        // the zoom slider stays at its maximum.
        scene.Find("FingerSlider1").GetComponent<UISlider>().value = 1f;
        Assert.Equal(1f, GameController.Instance.newSolver.impactScale);
        scene.Find("SquishSlider").GetComponent<UISlider>().value = 1f;
        Assert.Equal(0.3f, GameController.Instance.newCurrentToy.transform.localScale.x, 4);
        scene.Find("CameraSlider").GetComponent<UISlider>().value = 1f;
        Assert.Equal(1.48f, Camera.main.transform.localPosition.z, 4);
        Click("BtnToPaint");
        Assert.Equal(1.78f, Camera.main.transform.localPosition.z, 4);
    }

    [Fact]
    public void DeletingRemovesTheLastStickerAndStrokesAreFlattenedAfterAThousand()
    {
        StartCreation();
        Click("BtnToPaint");
        TexturePainter painter = GameController.Instance.texturePainter;
        // Each Custom1 touch appends a sticker to painter.decals. BtnDelete destroys only the most
        // recent one.
        Click("Custom1");
        Touch(540, 960, 1);
        GameObject first = painter.decals[0];
        Click("BtnApply");
        Touch(560, 980, 1);
        GameObject second = painter.decals[1];
        Click("BtnDelete");
        Engine.Frame();
        // Assert.False on a GameObject uses Unity's bool conversion, which turns false once the
        // object is destroyed.
        Assert.False(second);
        Assert.True(first);
        Assert.Equal(new[] { first }, painter.decals.ToArray());

        Click("Color2");
        // A held paint press adds one stroke per frame, so 990 frames leave 990 children. Going
        // past a thousand in the next 20 frames collapses them, so fewer than 20 remain after
        // release.
        Engine.Press(new Vector2(540, 960));
        Engine.RunFrames(990);
        Assert.Equal(990, painter.brushContainer.transform.childCount);
        Engine.RunFrames(20);
        Engine.Release();
        Engine.Frame();
        Assert.True(painter.brushContainer.transform.childCount < 20);
    }
}
