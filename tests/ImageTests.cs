/*
 * Drives rendering and capture components in a running world and checks their visible output.
 * ShaderChanger swaps shaders on every renderer beneath a TargetProxy's target.
 * BakeTextureToMaterial, CropImage and ProgressBar change materials, sprites and UI values in
 * place. The screenshot tests configure an inactive capture component, activate it, run frames and
 * press keys. They then decode the written PNG or JPG files with StbImageSharp to check size and
 * pixels, each capture writing into its own fresh folder from Folder so listings hold only its
 * files.
 */
using System;
using System.IO;
using System.Linq;
using AC;
using StbImageSharp;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class ImageTests : WorldTest
{
    static Renderer Renderer(GameObject go, params string[] materials)
    {
        var r = go.AddComponent<MeshRenderer>();
        // Each named material starts on the Standard shader, so an untouched material is
        // recognisable by shader name.
        r.sharedMaterials = materials.Select(m => new Material(Shader.Find("Standard")) { name = m }).ToArray();
        return r;
    }

    ShaderChanger Changer(bool replace)
    {
        // Root carries Skin and Cloth and its child hair carries Hair, which gives Shaders the
        // order Skin, Cloth, Hair.
        var root = new GameObject("root");
        Renderer(root, "Skin", "Cloth");
        var hair = new GameObject("hair");
        hair.transform.SetParent(root.transform);
        Renderer(hair, "Hair");
        var proxy = Add<TargetProxy>();
        proxy.target = root;
        var changer = AddInactive<ShaderChanger>();
        changer.target = proxy.gameObject;
        // Unity names the per-renderer copies returned by Renderer.materials with the suffix
        // (Instance); the listed name carries it and matches Cloth in the assertions.
        changer.materialNames = new[] { "Cloth (Instance)" };
        changer.defShader = Shader.Find("Toon");
        changer.newShader = Shader.Find("Glow");
        changer.replace = replace;
        // Activated only after every field is set. The following frame means start-up has run
        // before the changer is returned, and with replace set, the shader change itself has
        // already happened.
        changer.gameObject.SetActive(true);
        Host.Frame();
        return changer;
    }

    /// <summary>
    /// Lists the shader name of every material under the proxied target, parent renderer first.
    /// </summary>
    static string[] Shaders(ShaderChanger changer) =>
        changer.target.GetComponent<TargetProxy>().GetTarget().GetComponentsInChildren<Renderer>()
            .SelectMany(r => r.materials).Select(m => m.shader.name).ToArray();

    [Fact]
    public void ShadersChangeOnTheTargetsRenderersAndTheListedOnesRevert()
    {
        var changer = Changer(false);
        Assert.Equal(new[] { "Standard", "Standard", "Standard" }, Shaders(changer));
        changer.DoChange();
        // The listed Cloth gets newShader Glow and every other material gets defShader Toon; the
        // first material also has _SelfShadowShadowTAtViewDirection set to 1.
        Assert.Equal(new[] { "Toon", "Glow", "Toon" }, Shaders(changer));
        Assert.Equal(1f, changer.target.GetComponent<TargetProxy>().GetTarget().GetComponent<Renderer>().materials[0].GetFloat("_SelfShadowShadowTAtViewDirection"));
        changer.DoRev();
        // DoRev returns only the listed material to Standard; the others keep Toon.
        Assert.Equal(new[] { "Toon", "Standard", "Toon" }, Shaders(changer));

        var kept = Changer(true);
        Assert.Equal(new[] { "Toon", "Glow", "Toon" }, Shaders(kept));
        // With replace set, DoRev and a further frame leave Glow in place.
        kept.DoRev();
        Host.Frame();
        Assert.Equal(new[] { "Toon", "Glow", "Toon" }, Shaders(kept));
    }

    [Fact]
    public void ImagesBakeCropMaskAndFill()
    {
        // The two pixels, red 0.2 and 0.6 with alpha 1 and 0.5, average to the baked colour r 0.4
        // and a 0.75.
        var texture = new Texture2D(2, 1);
        texture.SetPixel(0, 0, new Color(0.2f, 0, 0, 1));
        texture.SetPixel(1, 0, new Color(0.6f, 0, 0, 0.5f));
        var baker = Add<BakeTextureToMaterial>();
        baker.textureToBake = texture;
        baker.targetMaterial = new Material(Shader.Find("Standard"));
        // idle has no texture, so its material keeps the clear colour and a warning is logged.
        var idle = Add<BakeTextureToMaterial>();
        idle.targetMaterial = new Material(Shader.Find("Standard"));
        var image = Add<Image>();
        image.sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        // The crop rectangle is x 5, y 5, 10 wide and 20 high; the new sprite takes that rect from
        // the same texture.
        var crop = image.gameObject.AddComponent<CropImage>();
        crop.imageToCrop = image;
        (crop.x, crop.y, crop.width, crop.height) = (5, 5, 10, 20);
        var original = image.sprite;
        Host.Frame();

        Assert.Equal(0.4f, baker.targetMaterial.GetColor("_Color").r, 5);
        Assert.Equal(0.75f, baker.targetMaterial.GetColor("_Color").a, 5);
        Assert.Equal(Color.clear, idle.targetMaterial.GetColor("_Color"));
        Assert.Contains("Warning: Texture or target material not assigned!", logs);
        Assert.Equal(new Rect(5, 5, 10, 20), image.sprite.rect);
        Assert.Same(original.texture, image.sprite.texture);

        Assert.False(Add<CustomMask>().IsRaycastLocationValid(Vector2.zero, null));

        var bar = Add<ProgressBar>();
        bar.txtVal = Add<Text>();
        bar.imgVal = Add<Image>();
        // 0.999 shows 99, so the percentage is cut off rather than rounded, while the fill keeps
        // 0.999. 1.5 clamps to 100 and a fill of 1, and -1 shows 0.
        bar.SetVal(0.999f);
        Assert.Equal("99", bar.txtVal.text);
        Assert.Equal(0.999f, bar.imgVal.fillAmount);
        bar.SetVal(1.5f);
        Assert.Equal("100", bar.txtVal.text);
        Assert.Equal(1f, bar.imgVal.fillAmount);
        bar.SetVal(-1f);
        Assert.Equal("0", bar.txtVal.text);
    }

    /// <summary>
    /// Each call makes a new GUID-named folder under the test binaries.
    /// </summary>
    static string Folder() => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "shots", Guid.NewGuid().ToString())).FullName;

    static ImageResult Decode(string file) => ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);

    /// <summary>Presses Space on a ScreenShot whose camera clears to the colour, and decodes the one PNG it writes.</summary>
    ImageResult Shoot(Color background, Action<tools.ScreenShot> set)
    {
        // The 8 by 6 resolution fixes the expected image size and keeps the uniform-pixel check
        // small.
        Screen.SetResolution(8, 6, false);
        var shot = AddInactive<tools.ScreenShot>();
        shot.captureCamera = shot.gameObject.AddComponent<Camera>();
        shot.captureCamera.backgroundColor = background;
        shot.outputPath = Folder();
        set(shot);
        // Space is pressed only after the start-up frame, and the file is read after the frame
        // that follows the press.
        shot.gameObject.SetActive(true);
        Host.Frame();
        Input.PressKey(KeyCode.Space);
        Host.Frame();
        var png = Decode(Directory.GetFiles(shot.outputPath).Single());
        Assert.Equal(8, png.Width);
        Assert.Equal(6, png.Height);
        // Every 4-byte RGBA pixel must equal the first, since the camera only clears to one
        // colour; callers then check just the first pixel.
        Assert.True(png.Data.Chunk(4).All(p => p.SequenceEqual(png.Data.Take(4))));
        // Deactivating stops this ScreenShot from reacting to Space during later Shoot calls in
        // the same test.
        shot.gameObject.SetActive(false);
        return png;
    }

    [Fact]
    public void SpaceWritesTheCameraFrameWithTheFixedGreenCleared()
    {
        // With colorFilter on, a green 0.8 background becomes fully transparent black, while white
        // passes through unchanged.
        Assert.Equal(new byte[] { 0, 0, 0, 0 }, Shoot(new Color(0, 0.8f, 0, 1), s => s.colorFilter = true).Data.Take(4));
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, Shoot(Color.white, s => s.colorFilter = true).Data.Take(4));
        Assert.Equal(CursorDisplay.Always, KickStarter.cursorManager.cursorDisplay);
    }

    [Fact]
    public void ScreenShotFilters()
    {
        // Red 255 is cleared to alpha 0 only with colorFilter on. A background alpha of 0.95 is
        // cleared with alphaFilter and a set to 0.95, but is otherwise written as 242 (0.95 × 255
        // = 242.25). Default settings clear alpha 0.8 yet leave the green 0.8 background opaque.
        // manhua 1 turns grey 0.9 into opaque white.
        Assert.Equal(0, Shoot(Color.red, s => { s.colorFilter = true; s.r = 255; }).Data[3]);
        Assert.Equal(255, Shoot(Color.red, s => s.r = 255).Data[3]);
        Assert.Equal(0, Shoot(new Color(1, 1, 1, 0.95f), s => { s.alphaFilter = true; s.a = 0.95f; }).Data[3]);
        Assert.Equal(242, Shoot(new Color(1, 1, 1, 0.95f), s => s.a = 0.95f).Data[3]);
        Assert.Equal(0, Shoot(new Color(1, 1, 1, 0.8f), s => { }).Data[3]);
        Assert.Equal(255, Shoot(new Color(0, 0.8f, 0, 1), s => { }).Data[3]);
        Assert.Equal(new byte[] { 255, 255, 255, 255 }, Shoot(new Color(0.9f, 0.9f, 0.9f, 1), s => s.manhua = 1).Data.Take(4));
    }

    [Fact]
    public void EscapeSavesTheScreenUnderTheSceneName()
    {
        // The loaded scene's name, Room, becomes the file-name prefix.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Room");
        Screen.SetResolution(8, 6, false);
        string persistent = Application.persistentDataPath;
        // persistentDataPath points at a fresh folder so the saved files can be counted; the
        // finally block restores it.
        Application.persistentDataPath = Folder();
        try
        {
            var manager = Add<tools.ScreenshotManager>();
            var main = Add<Camera>("Main");
            main.backgroundColor = new Color32(30, 90, 150, 255);
            // A second camera at lower depth; the first PNG pixel matching Main's colour shows
            // that Main is the one captured.
            Add<Camera>("Back").depth = -1;
            Host.Frame();
            Input.PressKey(KeyCode.Escape);
            Host.Frame();
            Assert.Equal(CursorDisplay.Always, KickStarter.cursorManager.cursorDisplay);
            manager.imageFormat = tools.ScreenshotManager.ImageFormat.JPG;
            manager.TakeScreenshot();
            Host.Frame();
            // Sorting by extension puts .jpg before .png: one file comes from the Escape press,
            // before the format switch, and one from TakeScreenshot after switching to JPG.
            var files = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "ScreenShot")).OrderBy(f => Path.GetExtension(f)).ToArray();
            Assert.Equal(2, files.Length);
            // Each name is the scene name, an underscore and fourteen digits.
            Assert.Matches(@"Room_\d{14}\.jpg$", files[0]);
            Assert.Matches(@"Room_\d{14}\.png$", files[1]);
            Assert.All(files, f => Assert.Equal(8, Decode(f).Width));
            Assert.Equal(new byte[] { 30, 90, 150, 255 }, Decode(files[1]).Data.Take(4));
        }
        finally { Application.persistentDataPath = persistent; }
    }

    ScreenShotV2 Timeline(string folder)
    {
        // Built inactive so the director, capture camera, prefix, folder and endFrame 2 are all
        // set before it starts; the timeline lasts 10 seconds.
        var v2 = AddInactive<ScreenShotV2>();
        v2.playableDirector = v2.gameObject.AddComponent<PlayableDirector>();
        v2.playableDirector.duration = 10;
        v2.target = v2.gameObject.AddComponent<CameraTarget>();
        v2.target.captureCamera = v2.gameObject.AddComponent<Camera>();
        v2.prefix = "shot";
        v2.endFrame = 2;
        v2.outputPath = folder;
        v2.gameObject.SetActive(true);
        return v2;
    }

    [Fact]
    public void ATimelineCaptureWritesItsFramesByNumber()
    {
        Screen.SetResolution(8, 6, false);
        string folder = Folder();
        var target = Add<ScreetShotTarget>();
        target.targets = new[] { Timeline(folder) };
        Host.Frame();
        target.StartToTake();
        Host.Frame(10);
        var files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f);
        // The three captured frames appear in the file names as 30, 31 and 32 after the prefix and
        // an underscore.
        Assert.Equal(new[] { "shot_30.png", "shot_31.png", "shot_32.png" }, files);
        Assert.All(Directory.GetFiles(folder), f => Assert.Equal(6, Decode(f).Height));

        // Capture ends with the timeline: at 30 frames a second only frame 1 lies within 0.05 s.
        string brief = Folder();
        var shortTarget = Add<ScreetShotTarget>();
        var v2 = Timeline(brief);
        v2.playableDirector.duration = 0.05;
        (v2.startFrame, v2.endFrame, v2.startOffset) = (1, 3, 7);
        // The file number is the frame plus startOffset: 1 + 7 = 8.
        shortTarget.targets = new[] { v2 };
        Host.Frame();
        shortTarget.StartToTake();
        Host.Frame(10);
        Assert.Equal(new[] { "shot_8.png" }, Directory.GetFiles(brief).Select(Path.GetFileName));

        // With no prefix each frame still gets its own file, numbered after the time.
        string unnamed = Folder();
        var plainTarget = Add<ScreetShotTarget>();
        var plain = Timeline(unnamed);
        plain.prefix = "";
        plainTarget.targets = new[] { plain };
        Host.Frame();
        plainTarget.StartToTake();
        Host.Frame(10);
        // The first 14 characters of each name are cut off before comparing, leaving the frame
        // suffix.
        Assert.Equal(new[] { "_30.png", "_31.png", "_32.png" }, Directory.GetFiles(unnamed).Select(f => Path.GetFileName(f).Substring(14)).OrderBy(f => f));
    }

    [Fact]
    public void TwoActiveTargetsTakeNothing()
    {
        string folder = Folder();
        var target = Add<ScreetShotTarget>();
        // Both ScreenShotV2 entries are active at once, and then nothing is written to the shared
        // folder.
        target.targets = new[] { Timeline(folder), Timeline(folder) };
        Host.Frame();
        target.StartToTake();
        Host.Frame(10);
        Assert.Empty(Directory.GetFiles(folder));
    }
}
