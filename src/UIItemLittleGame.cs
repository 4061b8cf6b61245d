/*
 * Drives one mini-game entry in a list, filling its name, progress, remaining tries and
 * start-button labels, and playing a looping preview video in place of a static icon. SetVideo
 * fetches a video clip and render texture by config id, points both the VideoPlayer and the
 * RawImage at that same texture, and starts playback. A coroutine keeps the RawImage hidden until
 * the player reports a frame other than 0. The ieWaitVideo field ties these together, so that a
 * new SetVideo call stops any wait still running before starting its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UIItemLittleGame : MonoBehaviour
{
    public Button btnStart;//开始游戏

    public Image imgIcon;//icon
    public RawImage imgVideo;//视频画面

    public VideoPlayer videoIcon; //视频

    public Text txtName;//名称
    public Text txtProgess;//进度
    public Text txtMaxProgress;//最大进度
    public Text txtLeftTimes;//剩余次数
    public Text txtStart;//开始按钮文字

    public Image imgStart;//开始游戏广告标识

    public Button btnRank; //查看排行榜

    //设置Icon
    public void SetIcon(string img)
    {
        ComponentAssertion.SetImg(imgIcon, img);
    }

    //设置视频
    public void SetVideo(CFG_LittleGameSetting data)
    {
        //设置视频
        PeripheralCenter.LittleGameResources item = SingletonInstance<PeripheralCenter>.GetInstance().GetVideo(data.id);
        // The RawImage displays the render texture that the VideoPlayer writes into, so both must
        // get the same texture from the resource item.
        imgVideo.texture = item.rt;
        videoIcon.clip = item.vc;
        videoIcon.targetTexture = item.rt;

        //开始播放视频
        videoIcon.Play();

        // Stops a wait left over from an earlier SetVideo, so two coroutines never toggle imgVideo
        // at the same time.
        if (ieWaitVideo != null)
        {
            StopCoroutine(ieWaitVideo);
            ieWaitVideo = null;
        }

        // Unity cannot start a coroutine on an inactive or disabled object, so the wait is skipped
        // there and imgVideo keeps its current enabled state.
        if (isActiveAndEnabled)
        {
            ieWaitVideo = WaitVideo();
            StartCoroutine(ieWaitVideo);
        }
    }

    //等待Video组件启动
    private System.Collections.IEnumerator ieWaitVideo;
    /// <summary>
    /// Hides the video image and polls once per frame while videoIcon.frame is still 0, then shows
    /// the image again.
    /// </summary>
    private System.Collections.IEnumerator WaitVideo()
    {
        imgVideo.enabled = false;
        while (videoIcon.frame == 0)
        {
            yield return 0;
        }
        imgVideo.enabled = true;
        // Cleared when finished, so a later SetVideo does not stop a coroutine that has already
        // ended.
        ieWaitVideo = null;
    }

    //设置名称
    public void SetName(string name)
    {
        ComponentAssertion.SetText(txtName, name);
    }

    //设置进度
    public void SetProgress(string content)
    {
        ComponentAssertion.SetText(txtProgess, content);
    }

    //设置最大进度
    public void SetMaxProgress(string content)
    {
        ComponentAssertion.SetText(txtMaxProgress, content);
    }

    //设置开始文字
    public void SetStart(string content)
    {
        ComponentAssertion.SetText(txtStart, content);
    }

    //设置剩余次数
    public void SetLeftTimes(string content)
    {
        ComponentAssertion.SetText(txtLeftTimes, content);
    }

    //显示广告图片
    public void SetAd(bool value)
    {
        ComponentAssertion.SetGameObjectActive(imgStart, value);
    }
}
