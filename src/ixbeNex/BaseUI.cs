/*
 * Shows short on-screen messages as temporary UI objects on a given canvas. Each call builds a
 * text element, sometimes with an image behind it, sizes it to the text, parents it to the canvas,
 * then runs two DOTween animations together: a one-second vertical move and a fade. The top
 * message slides down into the canvas from just above its top edge. The toast rises 200 units from
 * near the bottom. When its fade ends, each object is passed to exitToast and destroyed
 * separately.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;


namespace ixbeNex
{
    public class BaseUI : MonoBehaviour
    {
        /// <summary>
        /// 顶部滚动提示
        /// </summary>
        public void ShowTopMsg(RectTransform mCanvas, string str, Color c, string bgPath, int fontsize = 20)
        {
            // One empty resources set builds both the image and the text, so neither control gets
            // a preset sprite or font asset from it.
            DefaultControls.Resources resources = new DefaultControls.Resources();
            var gobg = DefaultControls.CreateImage(resources);
            Image bgImage = gobg.GetComponent<Image>();
            gobg.name = "toastbg";
            //生产文本
            var go = DefaultControls.CreateText(resources);
            Text t = go.GetComponent<Text>();
            t.text = str;
            t.fontSize = fontsize;
            t.color = c;
            t.alignment = TextAnchor.MiddleCenter;
            go.name = "toastText";

            // bgPath is a Resources folder path. If nothing loads there, the Image keeps no
            // sprite.
            bgImage.sprite = Resources.Load<Sprite>(bgPath);

            // The text's preferred size plus 10 units of padding. The background gets the same
            // size so it frames the text exactly.
            float textsizeX = t.preferredWidth + 10f ;
            float textsizeY = t.preferredHeight + 10f;
           
            t.rectTransform.sizeDelta = new Vector2(textsizeX, textsizeY);
            bgImage.rectTransform.sizeDelta = new Vector2(textsizeX,textsizeY);

            // The background is parented first, so the text becomes a later sibling and is drawn
            // on top of it.
            bgImage.rectTransform.parent = mCanvas;
            t.rectTransform.parent = mCanvas;
            // Assigning parent keeps the world transform, which can change the scale under a
            // scaled canvas, so scale is reset to one.
            bgImage.rectTransform.localScale = Vector3.one;
            t.rectTransform.localScale = Vector3.one;

            // Starts fully above the canvas and ends just inside its top edge. For a canvas 1080
            // high and text 40 high, y moves from 560 to 520.
            t.rectTransform.localPosition = new Vector3(0, mCanvas.rect.height / 2 + t.rectTransform.rect.height / 2, 0);
            var temp = t.rectTransform.DOLocalMoveY(mCanvas.rect.height / 2 - t.rectTransform.rect.height / 2, 1);                                                              
            // The fade starts 1.5 s after the call and lasts 0.6 s, so the message stays fully
            // visible for 0.5 s after the move ends.
            var tweener = t.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => exitToast(go));

            bgImage.rectTransform.localPosition = new Vector3(0, mCanvas.rect.height / 2 + bgImage.rectTransform.rect.height / 2, 0);
            var temp2 = bgImage.rectTransform.DOLocalMoveY(mCanvas.rect.height / 2 - bgImage.rectTransform.rect.height / 2, 1);
            var tweener2 = bgImage.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => exitToast(gobg));
        }

       
        /// <summary>
        /// 底部上浮提示
        /// </summary>
        public void ShowToast(RectTransform mCanvas, string str, Color c, int fontsize = 20)
        {
            //生产文本
            var go = DefaultControls.CreateText(new DefaultControls.Resources());
            Text t = go.GetComponent<Text>();
            t.text = str;
            t.fontSize = fontsize;
            t.color = c;
            t.alignment = TextAnchor.MiddleCenter;

            float textsize = t.preferredWidth + 10f;
            // The height comes from the font size, not the preferred height. A font size of 20
            // gives a height of 30.
            float fsize = fontsize + 10;
            t.rectTransform.sizeDelta = new Vector2(textsize, fsize);
            go.name = "toastText";

            t.rectTransform.parent = mCanvas;
            t.rectTransform.localScale = Vector3.one;

            // Starts 200 units above the bottom edge and rises 200 more. On a canvas 1080 high, y
            // goes from -340 to -140.
            t.rectTransform.localPosition = new Vector3(0, 200 - mCanvas.rect.height / 2, 0);

            var temp = t.rectTransform.DOLocalMoveY(200 -mCanvas.rect.height / 2 + 200, 1);
            var tweener = t.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => exitToast(go));
        }
        /// <summary>
        /// 底部上浮提示
        /// </summary>
        public void ShowToast(RectTransform mCanvas, string str, Color c, string bgPath, int fontsize = 20)
        {
            DefaultControls.Resources resources = new DefaultControls.Resources();
            var gobg = DefaultControls.CreateImage(resources);
            Image bgImage = gobg.GetComponent<Image>();
            gobg.name = "toastbg";

            //生产文本
            var go = DefaultControls.CreateText(resources);
            Text t = go.GetComponent<Text>();
            t.text = str;
            t.fontSize = fontsize;
            t.color = c;
            t.alignment = TextAnchor.MiddleCenter;
            go.name = "toastText";
          
            bgImage.sprite = Resources.Load<Sprite>(bgPath);
            float textsize = t.preferredWidth + 10f;
            float fsize = fontsize + 10;

            t.rectTransform.sizeDelta = new Vector2(textsize, fsize);
            bgImage.rectTransform.sizeDelta = new Vector2(textsize, fsize);

            bgImage.rectTransform.parent = mCanvas;
            t.rectTransform.parent = mCanvas;
            bgImage.rectTransform.localScale = Vector3.one;
            t.rectTransform.localScale = Vector3.one;

            // The text and background use identical start and end positions and timings, so the
            // background stays behind the text throughout.
            t.rectTransform.localPosition = new Vector3(0, 200 - mCanvas.rect.height / 2, 0);
            var temp = t.rectTransform.DOLocalMoveY(200 - mCanvas.rect.height / 2 + 200, 1);
            var tweener = t.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => exitToast(go));

            bgImage.rectTransform.localPosition = new Vector3(0, 200 - mCanvas.rect.height / 2, 0);
            var temp2 = bgImage.rectTransform.DOLocalMoveY(200 - mCanvas.rect.height / 2 + 200, 1);
            var tweener2 = bgImage.DOFade(0f, 0.6f).SetDelay(1.5f).OnComplete(() => exitToast(gobg));
        }

        /// <summary>
        /// Called from each fade's completion callback with the object that finished fading.
        /// </summary>
        private void exitToast(GameObject go)
        {
            Destroy(go);
        }
    }
}
