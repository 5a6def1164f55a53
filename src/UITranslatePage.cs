/*
 * Builds shared per-language string tables from tagged scene objects and looks up translations in
 * them. Start walks the descendants of each language root, collects entries and merges them into
 * the static LANGS table under that language key. Tables therefore persist across pages, and a
 * later page overwrites matching keys. DoTranslate looks text up in the table chosen by
 * PlayerVersion.LANG and returns the input unchanged when either lookup fails.
 */
using System.Collections.Generic;
using UnityEngine;


public class UITranslatePage : MonoBehaviour
{
    public static Dictionary<string,Dictionary<string,string>> LANGS = new Dictionary<string, Dictionary<string, string>>();

    public UITranslateLang[] langs;

    public void Start()
    {
        if(langs == null) {
            return;
        }
        foreach (var lang in langs) {
            List<UITranslateLine> list = new List<UITranslateLine>();
            List<UITranslateLines> list2 = new List<UITranslateLines>();
            DoGetChild(lang, lang.gameObject,list,list2);
            Dictionary<string, string> d = null;
            if (!LANGS.ContainsKey(lang.key)) {
                d = new Dictionary<string, string>();
                LANGS[lang.key] = d;
            } else {
                d = LANGS[lang.key];
            }
            foreach(var line in list) {
                d[line.key] = line.name;
            }
            foreach (var line in list2) {
                d[line.key.text] = line.value.text;
            }
        }
    }

    void DoGetChild(UITranslateLang lang, GameObject parent, List<UITranslateLine> list, List<UITranslateLines> list2)
    {
        int len = parent.transform.childCount;
        for (int i = 0; i < len; i++) {
            GameObject child = parent.transform.GetChild(i).gameObject;
            // An object with children is either a UITranslateLines entry, whose subtree is not
            // searched, or a container to descend into. Only objects without children are read as
            // UITranslateLine.
            if (child.transform.childCount > 0) {
                var ug = child.GetComponent<UITranslateLines>();
                if (ug == null) {
                    DoGetChild(lang, child, list, list2);
                } else {
                    list2.Add(ug);
                }
                continue;
            }
            var u = child.GetComponent<UITranslateLine>();   
            if (u == null) continue;
            list.Add(u);
        }
    }

    public static string DoTranslate(string name) {
        if (!LANGS.ContainsKey(PlayerVersion.LANG)) {
            return name;
        }
        var d = LANGS[PlayerVersion.LANG];
        if (!d.ContainsKey(name)) {
            return name;
        }
        return d[name];
    }
}
