/*
 * Drives frame-by-frame animation on UI Images. Each SpriteAnimator loads its numbered frames from
 * Resources, named after its Image's current sprite, and the group steps all animators together on
 * a timer. Initialize must run before NextSprite, because it sets the Image and the frame array
 * that stepping uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class SpriteAnimator : MonoBehaviour {
    public Sprite[] sprites;
    public void Initialize(string path, int start, int end, bool playInOrder, bool youhua, bool repreat) {
        this.repreat = repreat;
        image = GetComponent<Image>();
        string curName = image.sprite.name;
        string[] fs = curName.Split('_');
        Debug.Log("this is start debug=" + curName);
        List<Sprite> realsprites = new List<Sprite>();
        // Frame names keep every '_' part of the current sprite name except the last and append
        // the index. Path "Anim", sprite "run_3", start 1 and end 4 give Anim/run_1 to Anim/run_4.
        // Missing frames are skipped, and youhua drops even indices, which leaves 1 and 3.
        for (int _i = start; _i <= end; _i++) {
            if(youhua && _i % 2 == 0) continue;
            string fullPath = path + "/";
            for (int c = 0; c < fs.Length - 1; c++) {
                fullPath += (fs[c] + "_");
            }
            fullPath += (_i);
            Debug.Log("this is start2 debug=" + fullPath);
            var sprite = Resources.Load<Sprite>(fullPath);
            Debug.Log("this is start3 debug=" + (sprite == null));
            if (sprite != null) {
                realsprites.Add(sprite);
            }
        }
        Debug.Log("total=" + realsprites.Count);
        if (realsprites.Capacity <= 2) {
            sprites = realsprites.ToArray();
            Debug.Log("final=" + sprites.Length);
            return;
        }
        List<Sprite> frames = new List<Sprite>();
        for (int i = 0; i < realsprites.Count; i++)
        {
            Debug.Log("ind=" + i);
            frames.Add(realsprites[i]);
        }
        // Builds a ping-pong order without repeating the end frames: A,B,C,D becomes A,B,C,D,C,B,
        // so a loop returns to A smoothly.
        if (!playInOrder) {
            // 从尾部开始往前添加到新列表中（跳过开头）
            for (int i = realsprites.Count - 2; i >= 1; i--) {
                frames.Add(realsprites[i]);
            }
        }
        sprites = frames.ToArray();
        Debug.Log("final=" + sprites.Length);
    }    
     
    int currentSpriteId;
    Image image;
    bool repreat;

    public void NextSprite() {
        // Past the end, repeat wraps to the first frame; otherwise the last frame is shown again
        // on every later call.
        if (currentSpriteId >= sprites.Length) {
            if (repreat) {
                currentSpriteId = 0;
            } else {
                currentSpriteId = sprites.Length - 1;
            }
        }
        image.sprite = sprites[currentSpriteId];
        currentSpriteId++;
    }
}

public class SpriteAnimatorGroup : MonoBehaviour {
    public SpriteAnimator[] animators;
    public int start = 1; // 起始图片帧
    public int end = 4; // 结束图片帧
    public bool playInOrder = true; // 按照顺序播放
    public bool youhua = false;
    public bool stopAnimation = false;
    public bool repreat = true;
    public string path = "";
    public float interval = 0.5f;

    void Start() {
        foreach (var animator in animators) {
            animator.Initialize(path, start, end, playInOrder, youhua, repreat);
        }
        StartCoroutine(AnimateSprite());
    }

    /// <summary>
    /// All animators advance together, then wait interval seconds. stopAnimation is read only
    /// before each step, so setting it ends the loop after the current wait.
    /// </summary>
    IEnumerator AnimateSprite() {
        // 循环播放图片
        while (!stopAnimation) {
            foreach (var animator in animators) {
                animator.NextSprite();
            }
            yield return new WaitForSeconds(interval);
        }
    }
}
