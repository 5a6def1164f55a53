/*
 * Saves rendered frames of a PlayableDirector sequence as PNG files. Start resets the director,
 * takes the camera from target and starts a coroutine that calls OnFrameEnd after every frame.
 * OnFrameEnd works in frame pairs: in mode 0 the even frame stops time and the odd frame captures
 * and restores it; in other modes the even frame seeks the director to curr_time and the odd frame
 * captures. Captures begin only after StartToTake. CaptureScreenshot renders the camera off-screen
 * at screen size, turns the image black and white when manhua is 1, and writes it under a name
 * built from the frame index.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Playables;
using System;
public class ScreenShotV2 : MonoBehaviour
{
    public PlayableDirector playableDirector;
    public CameraTarget target;
    private Camera captureCamera;
    public string outputPath; // 输出目录
    public bool transparentBackground; // 是否使用透明背景
    public GameObject[] objectsToRender; // 需要单独渲染的物体集合
    public bool useWhitelist; // 是否仅渲染指定物体
    public bool pauseAllActions; // 是否暂停系统所有操作
    public int startFrame;
    public int endFrame = 30;
    public int startOffset = 30;
    public string prefix="";
    public int frameRate =30;
    private bool takePhoto;
    public int manhua ;
    private float curr_time;
    private float next_time;
    private int curr_frame;
    private Animator[] animators;  // 存储所有的 Animator
    private float[] originalSpeeds;  // 用于存储所有的 Animator 原始速度
    private double frameTime;
    private double duration;
    private double time;
    private int n = 2;
    int count = 0;

    public bool colorFilter;
    public float r;
    public float g = 255;
    public float b;

    public float a = 0.89f;
    public bool   alphaFilter;
    void Start()
    {
        count = 0;
        playableDirector.time = 0;
        captureCamera = target.captureCamera;
        if (playableDirector != null)
        {
            duration = playableDirector.duration;
            // Seconds per captured frame: frameRate 30 gives about 0.0333 s.
            frameTime = 1.0 / frameRate;
        }
        UnityEngine.Debug.Log("this is log start");
        StartCoroutine(EndOfFrameCoroutine());
    }
    private void PauseAllAnimators()
    {
        for (int i = 0; i < animators.Length; i++)
        {
            originalSpeeds[i] = animators[i].speed; // 保存原始速度
            animators[i].speed = 0; // 暂停 Animator
        }
    }
    private void ResumeAllAnimators()
    {
        for (int i = 0; i < animators.Length; i++)
        {
            animators[i].speed = originalSpeeds[i]; // 恢复原始速度
        }
    }
    IEnumerator EndOfFrameCoroutine()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            OnFrameEnd();
        }
    }
    public int mode;
    float oldScale;
    void OnFrameEnd()
    {
        if (mode == 0)
        {
            n = 2;
            // With n = 2, counts 0, 2, 4 set timeScale to 0 after saving it, and counts 1, 3, 5
            // capture and put the saved scale back.
            if (count % n == 0)
            {
                oldScale = Time.timeScale;
                Time.timeScale = 0f;
            }
            else
            {
                _OnFrameEnd();
                Time.timeScale = oldScale;
            }
        }
        else
        {
            // Here timeScale is 0 only for this call; the director is moved by setting time and
            // calling Evaluate, not by the clock.
            oldScale = Time.timeScale;
            Time.timeScale = 0f;
            // n is only ever set to 2 in this class, so this branch does not run unless n is
            // changed elsewhere.
            if (n == 1)
            {
                playableDirector.time = curr_time; // 根据时间轴来精确跳转
                playableDirector.Evaluate();
                _OnFrameEnd();
            }
            else
            {
                n = 2;
                if (count % n == 0)
                {
                    playableDirector.time = curr_time; // 根据时间轴来精确跳转
                    playableDirector.Evaluate();
                }
                else
                {
                    _OnFrameEnd();
                }

            }
            Time.timeScale = oldScale;
        }
        // Integer division pairs the counts: with n = 2 and frameRate 30, count 5 gives 5 / 2 = 2
        // and curr_time = 2 × (1/30) ≈ 0.067 s.
        curr_time = (float)(frameTime * (count / n));
        count++;
    }
    void _OnFrameEnd()
    {
        if (captureCamera == null)
        {
            return;
        }
        if (!takePhoto)
        {
            return;
        }
        // The frame index must lie inclusively between startFrame and endFrame.
        if (curr_time < duration && count / n >= startFrame && count / n <= endFrame)
        {
            // With startFrame 0 and endFrame 30 this saves frame indices 0 through 30, that is 31
            // images, and nothing once curr_time reaches the director's duration.
            CaptureScreenshot(count / n);
        }
    }
    
    private void UpdateAllAnimators()
    {
        Animator[] animators = FindObjectsOfType<Animator>();
        foreach (var a in animators)
        {
            a.Update(0);
        }
    }
    private void CaptureScreenshot(int frameNumber)
    {
        if (captureCamera == null)
        {
            Debug.LogError("Capture camera is not set!");
            return;
        }
        // 创建RenderTexture
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        // The camera renders into the new RenderTexture, which has a 24-bit depth buffer, instead
        // of the screen; targetTexture and RenderTexture.active are reset right after reading so
        // later frames draw normally.
        captureCamera.targetTexture = renderTexture;

        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        // 手动渲染帧
        captureCamera.Render();

        RenderTexture.active = renderTexture;
        // ReadPixels copies from RenderTexture.active, which is why it is set first; the rectangle
        // starts at the bottom-left corner.
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        // 释放资源
        captureCamera.targetTexture = null;
        RenderTexture.active = null;


        Destroy(renderTexture);
        // 修改截图风格
        if (manhua == 1)
        {
            screenshot = ProcessToComicStyle(screenshot);
        }
        // 获取文件名
        string fileName = "";
        if (prefix == null || prefix.Length<=0)
        {
            // With no prefix the name is a timestamp to the second and the frame's number, as below.
            fileName = DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + (startOffset + frameNumber) + ".png";
        }
        else
        {
             // The number is startOffset plus the frame index, so prefix shot, startOffset 30 and
             // frame 5 give shot_35.png.
             fileName = prefix + "_" + (startOffset + frameNumber) + ".png";
        }

        // 保存截图到文件夹
        string imagePath;

        // Without outputPath, files go to a ScreenShot folder under Application.dataPath in the
        // editor, or to the working directory in a player build.
        if (string.IsNullOrEmpty(outputPath))
        {
            if (UnityEngine.Application.isEditor)
            {
                if (!Directory.Exists(Application.dataPath + "/ScreenShot"))
                {
                    Directory.CreateDirectory(Application.dataPath + "/ScreenShot");
                }

                imagePath = Path.Combine(Application.dataPath + "/ScreenShot", fileName);
            }
            else
            {
                imagePath = Path.Combine(Directory.GetCurrentDirectory(), fileName);
            }
        }
        else
        {
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }
            imagePath = Path.Combine(outputPath, fileName);
        }


        // A coroutine runs up to its first yield inside StartCoroutine, so the PNG bytes are
        // encoded and written before the texture is destroyed on the next line.
        StartCoroutine(TakePhotoBackup(imagePath, screenshot.EncodeToPNG()));
        Destroy(screenshot);

    }

    IEnumerator TakePhotoBackup(string path, byte[] bytes)
    {
        File.WriteAllBytes(path, bytes);
        Debug.Log("Screenshot saved to: " + path);
        yield return 0;
    }
    Texture2D ProcessToComicStyle(Texture2D original)
    {
        Texture2D compositeTexture = new Texture2D(original.width, original.height);

        // 将黑白图像转换为黑白二值图像
        for (int y = 0; y < original.height; y++)
        {
            for (int x = 0; x < original.width; x++)
            {
                Color color = original.GetPixel(x, y);
                // Luma weights 0.299, 0.587 and 0.114 are followed by a 0.5 cut: a pixel of gray
                // 0.6 becomes white and 0.4 becomes black, so the result has only two tones.
                float grayValue = 0.299f * color.r + 0.587f * color.g + 0.114f * color.b; // 计算灰度值
                grayValue = grayValue > 0.5f ? 1 : 0;
                compositeTexture.SetPixel(x, y, new Color(grayValue, grayValue, grayValue));
            }
        }

        compositeTexture.Apply();
        // The comic texture takes the original's place, so the original is released.
        Destroy(original);
        return compositeTexture;
    }
    public void StartToTake()
    {
        takePhoto = true;
    }
}
