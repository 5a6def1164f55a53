/*
 * Saves a game-view screenshot when Escape is pressed or TakeScreenshot is called, naming the file
 * after the active scene and the current second. PNG files are written by Unity's ScreenCapture,
 * and JPG files by a coroutine that reads the screen pixels at the end of the frame. The AC cursor
 * is hidden before the capture and shown again by a second coroutine once the frame has been
 * rendered.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Collections;


namespace tools
{
    public class ScreenshotManager : MonoBehaviour
    {
        public enum ImageFormat { PNG, JPG }
        public ImageFormat imageFormat = ImageFormat.PNG;
        private string screenshotDirectory;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Never;
                TakeScreenshot();
            }
        }

        public void TakeScreenshot()
        {
            // The cursor is hidden for this frame and shown again at its end.
            AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Never;
            // The timestamp has one-second resolution, so two shots in the same second with the
            // same scene and format get the same path.
            string dateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            string filename = SceneManager.GetActiveScene().name + "_" + dateTime;

            // 根据选择的图片格式添加正确的后缀
            if (imageFormat == ImageFormat.PNG)
            {
                filename += ".png";
            }
            else if (imageFormat == ImageFormat.JPG)
            {
                filename += ".jpg";
            }

            if (Application.isEditor)
            {
                // In the Editor files go under the project's Assets/Editor/ScreenShot; in builds
                // they go under the persistent data folder.
                screenshotDirectory = Path.Combine(Application.dataPath, "Editor/ScreenShot");
            }
            else
            {
                screenshotDirectory = Path.Combine(Application.persistentDataPath, "ScreenShot");
            }

            if (!Directory.Exists(screenshotDirectory))
            {
                Directory.CreateDirectory(screenshotDirectory);
            }

            string path = Path.Combine(screenshotDirectory, filename);

            if (imageFormat == ImageFormat.PNG)
            {
                // A supersize factor of 1 keeps the screen's resolution; Unity writes the file
                // once the frame has finished rendering.
                ScreenCapture.CaptureScreenshot(path, 1);
            }
            else if (imageFormat == ImageFormat.JPG)
            {
                StartCoroutine(CaptureScreenshotJPG(path));
            }
            StartCoroutine(ShowCursor());
        }

        /// <summary>
        /// The cursor is shown again only after this frame is drawn, so it stays hidden for the
        /// frame being captured.
        /// </summary>
        private IEnumerator ShowCursor()
        {
            yield return new WaitForEndOfFrame();
            AC.KickStarter.cursorManager.cursorDisplay = AC.CursorDisplay.Always;
        }

        /// <summary>
        /// ReadPixels has to run after WaitForEndOfFrame, once the frame is drawn; RGB24 drops
        /// alpha, which JPG cannot store.
        /// </summary>
        private IEnumerator CaptureScreenshotJPG(string filePath)
        {
            // 等待帧结束，确保截图在整个帧渲染完成后进行
            yield return new WaitForEndOfFrame();

            // 创建一个与屏幕大小相匹配的纹理
            Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            // 读取屏幕像素数据到纹理中
            texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            texture.Apply();

            // 将纹理编码为JPG格式
            byte[] bytes = texture.EncodeToJPG();
            // Any existing file at the same path is overwritten.
            File.WriteAllBytes(filePath, bytes);

            // 清理纹理资源
            Destroy(texture);
        }
    }
}
