using System.Collections;
using System.IO;
using UnityEngine;

namespace tools
{
    /// <summary>
    /// Saves frames on Space, clearing pixels that match filter colours or are mostly transparent.
    /// </summary>
    public class ScreenShot : MonoBehaviour
    {
        public Camera captureCamera;  // Assign the camera in the Inspector
        public RenderTexture texture2D;  // Assign the render texture in the Inspector
        public string outputPath;  // Path to save the captured images
        public bool transparentBackground = false;  // Option to enable transparent background
        public GameObject[] objectsToRender;  // Array to store specific objects to render
        public bool useWhitelist = false;  // Switch to use whitelist or blacklist filtering
        public bool pauseAllActions = false;  // Option to pause all objects' actions
        public int framesToCapture = 1;  // Number of frames to capture
        public bool isInt = true;
        public int manhua = 0;

        public bool captureUI; // 是否截取 UI
        public Canvas canvasToCapture; // 要特定截取的 Canvas

        public ScreenshotManager screenshotManager;  // Reference to the ScreenshotManager

        public bool colorFilter = false; // 是否开启自定义忽略颜色
        public float r;
        public float g;
        public float b;

        public bool alphaFilter = false; // 是否开启透明度过滤
        public float a;


        public void OnCutsceneStart()
        {
            Cursor.visible = false;
            AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Never;
        }

        public void OnCutsceneEnd()
        {
            Cursor.visible = true;
            AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Always;
        }

        void Start()
        {
            // Make the background transparent if option is enabled
            if (transparentBackground)
            {
                if (captureCamera == null)
                {
                    Debug.LogError("Capture camera is not set!");
                    return;
                }

                // Set the camera's clear flags to solid color, and set the background to transparent
                captureCamera.clearFlags = CameraClearFlags.SolidColor;
                // Zero alpha lets the cleared background survive into the PNG.
                captureCamera.backgroundColor = new Color(0f, 0f, 0f, 0f);  // Transparent background
            }

            if (framesToCapture < 1)
            {
                framesToCapture = 1;  // Ensure at least one frame is captured
            }

        }

        void Update()
        {
            // Capture screenshots when the Space key is pressed
            if (Input.GetKeyDown(KeyCode.Space))
            {
                StartCoroutine(CaptureScreenshots());
            }
        }

        IEnumerator CaptureScreenshots()
        {
            // 隐藏并恢复光标
            OnCutsceneStart();

            // One capture per frame, at its end; framesToCapture is at least 1 after Start.
            for (int i = 0; i < framesToCapture; i++)
            {
                yield return new WaitForEndOfFrame();
                CaptureScreenshot(i);
            }
            OnCutsceneEnd();
        }

        /// <summary>
        /// With isInt the target is given on a 0-255 scale, e.g. 204 becomes 0.8; a pixel matches
        /// when each channel is within 0.03.
        /// </summary>
        bool isFilterRgb(Color pixel, float r, float g, float b, float a)
        {
            float r1 = r;
            float b1 = b;
            float g1 = g;
            if (isInt == true) //设置的数为0-255
            {
                r1 = r / 255; //byte最大 255 10进制
                g1 = g / 255;
                b1 = b / 255;
            }
            // Alpha filtering drops pixels at or below a, regardless of colour.
            if ((alphaFilter == true && pixel.a <= a)
                || (colorFilter == true && Mathf.Abs(pixel.r - r1) <= 0.03 &&
                Mathf.Abs(pixel.g - g1) <= 0.03 &&
                Mathf.Abs(pixel.b - b1) <= 0.03))
            {

                return true;
            }
            return false;

        }

        void CaptureScreenshot(int frameNumber)
        {
            // Without a camera the assigned render texture is read.
            if (captureCamera == null && texture2D == null)
            {
                Debug.LogError("Capture camera is not set!");
                return;
            }
            Texture2D texture = null;

            if (captureCamera != null)
            {
                // 根据屏幕的分辨率创建 RenderTexture
                RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 32);
                captureCamera.targetTexture = renderTexture;
                texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);

                captureCamera.Render(); // 强制相机渲染
                RenderTexture.active = renderTexture;
                texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                // The camera and active target are restored before the texture is released.
                captureCamera.targetTexture = null;


                RenderTexture.active = null;
                Destroy(renderTexture);
                // Comic style runs before filtering, so only black or white pixels then reach the
                // colour checks.
                if (manhua == 1)
                {
                    texture = ProcessToComicStyle(texture);
                }
            }
            else
            {
                texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
                RenderTexture.active = texture2D;
                texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
                RenderTexture.active = null;
            }

            // 过滤像素
            Debug.Log("(" + texture.height.ToString() + "," + texture.width.ToString() + ") 255 low");
            for (int i = 0; i < texture.width; i++)
            {
                for (int j = 0; j < texture.height; j++)
                {
                    // 获取颜色
                    Color pixel = texture.GetPixel(i, j);
                    // Besides the configured colour, pure green 0,204,0 is always cleared, as is
                    // any pixel with alpha under 0.9.
                    if (isFilterRgb(pixel, r, g, b, a) ||
                        isFilterRgb(pixel, 0, 204, 0, a) ||
                        isFilterRgb(pixel, 0x00, 0xCC, 0x00, a) ||
                        pixel.a < 0.9)
                    {
                        // SetPixel without Apply still encodes correctly because EncodeToPNG reads
                        // the CPU copy.
                        texture.SetPixel(i, j, new Color32(0, 0, 0, 0));
                    }
                }
            }
            // Generate a filename based on current time and frame number
            string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + frameNumber.ToString() + ".png";

            // Use the specified output path, or a default system path if none is specified
            string fullPath;
            if (string.IsNullOrEmpty(outputPath))
            {
                if (Application.isEditor)
                {
                    Directory.CreateDirectory(Application.dataPath + "/ScreenShot");
                    fullPath = Path.Combine(Application.dataPath + "/ScreenShot", fileName);
                }
                else
                {
                    fullPath = Path.Combine(Directory.GetCurrentDirectory(), fileName);  // Default system path
                }
            }
            else
            {
                fullPath = Path.Combine(outputPath, fileName);  // Use the custom output path
            }


            //截图
            File.WriteAllBytes(fullPath, texture.EncodeToPNG());
            Destroy(texture);
            Debug.Log("Screenshot saved to: " + fullPath);
        }

        Texture2D ProcessToComicStyle(Texture2D original)
        {
            Texture2D comicTexture = new Texture2D(original.width, original.height);

            for (int y = 0; y < original.height; y++)
            {
                for (int x = 0; x < original.width; x++)
                {
                    Color originalColor = original.GetPixel(x, y);

                    // 转为灰度并进行二值化
                    float gray = 0.299f * originalColor.r + 0.587f * originalColor.g + 0.114f * originalColor.b;
                    // Threshold 0.5 makes the output strictly black or white and drops alpha to
                    // opaque.
                    gray = gray > 0.5f ? 1 : 0;

                    // 设置颜色
                    comicTexture.SetPixel(x, y, new Color(gray, gray, gray));
                }
            }

            comicTexture.Apply();
            // The comic texture takes the original's place, so the original is released.
            Destroy(original);
            return comicTexture;
        }

    }
}
