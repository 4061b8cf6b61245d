/*
 * Shows the settings popup: the account id, sliders for background music and sound volume, on/off
 * toggles for music, sound and vibration, and back and quit buttons. Handlers are bound once in
 * OnInit. Each OnOpen loads the stored values from AppSettingModel's LocalData into the widgets
 * and reports entry into the View_Setting module. Every toggle reads the current flag, passes its
 * inverse to AppSeetingCtrl and then redraws its icon from LocalData, so the icon shows whatever
 * the controller stored. Quit asks for confirmation through a warning page before it ends the time
 * check, stops the music and quits the application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置界面的V
/// </summary>
public class SettingWindow : UIWindowBase
{
    public override void OnOpen()
    {
        RegisteredEvent();
        InitData();
        InitView();
        UITools.PopUIVIew_Open(this.transform);
    }

    public override void OnInit()
    {
        base.OnInit();
        InitUIField();
    }

    public override void OnHide()
    {
        base.OnHide();
        UnregisteredEvent();
    }

    public override void OnRefresh()
    {
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.EnterAnim(animComplete, callBack, objs);
        yield break;
    }


    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params System.Object[] objs)
    {
        base.ExitAnim(animComplete, callBack, objs);
        yield break;
    }

    private void InitUIField()
    {
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBgm"), SetBgm);
        // Bound without the click sound that the other buttons use.
        ComponentAssertion.ResetBtnEvent(GetButton("btnSound"), SetSound);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnVibration_1"), SetVibration);
        // Both vibration buttons flip the same flag, so tapping either one toggles vibration.
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnVibration_2"), SetVibration);


        // Listeners are removed before they are added, so each slider calls its handler once per
        // change.
        GetSlider("sliderBgm").onValueChanged.RemoveAllListeners();
        GetSlider("sliderBgm").onValueChanged.AddListener(OnSetBgmVoice);
        GetSlider("sliderSound").onValueChanged.RemoveAllListeners();
        GetSlider("sliderSound").onValueChanged.AddListener(OnSetSoundVoice);

        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnBack"), Close);
        ComponentAssertion.ResetBtnEventAndSound(GetButton("btnQuit"), Quite);
    }


    private void InitData()
    {

    }
    private void RegisteredEvent()
    {

    }
    private void UnregisteredEvent()
    {

    }
    private void InitView()
    {
        ComponentAssertion.SetText(GetText("txtUID"), SingletonInstance<AppCenter>.GetInstance().AccountID);

        // Stored volumes are on a 0-100 scale and the slider takes the fraction, so 80 becomes
        // 0.8. Setting value raises onValueChanged when the value changes, so loading also passes
        // through OnSetBgmVoice and OnSetSoundVoice.
        GetSlider("sliderBgm").value = SingletonInstance<AppSettingModel>.GetInstance().LocalData.bgmVoice / 100f;
        GetSlider("sliderSound").value = SingletonInstance<AppSettingModel>.GetInstance().LocalData.soundVoice / 100f;
        UpdateBgmBtn();
        UpdateSoundBtn();
        UpdateVibrationBtn();
        SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EnterModule(GameModule.View_Setting);
    }

    private void UpdateBgmBtn()
    {
        ComponentAssertion.SetImg(GetButton("btnBgm").image, SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableBgm ? "D_UI_music1" : "D_UI_music2");
    }
    private void UpdateSoundBtn()
    {
        ComponentAssertion.SetImg(GetButton("btnSound").image, SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableSound ? "D_UI_voice2" : "D_UI_voice1");
    }
    private void UpdateVibrationBtn()
    {
        ComponentAssertion.SetImg(GetButton("btnVibration_2").image, SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableVibration ? "D_UI_shock1" : "D_UI_shock2");

        var pos = Vector3.zero;
        // The vibration marker sits at x = 80 when vibration is on and at x = -80 when it is off.
        pos.x = SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableVibration ? 80 : -80;
        ComponentAssertion.SetTranPos(GetRectTransform("tranVibrationMark"), pos);
    }
    private void SetBgm()
    {
        // The inverse of the stored flag is passed on, and the icon is redrawn afterward from what
        // LocalData now holds.
        SingletonInstance<AppSeetingCtrl>.GetInstance().SetEnableBgm(!SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableBgm);
        UpdateBgmBtn();
    }

    private void SetSound()
    {
        SingletonInstance<AppSeetingCtrl>.GetInstance().SetEnableSound(!SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableSound);
        UpdateSoundBtn();
    }

    private void SetVibration()
    {
        SingletonInstance<AppSeetingCtrl>.GetInstance().SetEnableVibration(!SingletonInstance<AppSettingModel>.GetInstance().LocalData.enableVibration);
        UpdateVibrationBtn();
    }
    private void OnSetBgmVoice(float value)
    {
        // The slider value is forwarded as is, with no scaling back to 0-100 here.
        SingletonInstance<AppSeetingCtrl>.GetInstance().SetBgmVoice(value);
    }

    private void OnSetSoundVoice(float value)
    {
        SingletonInstance<AppSeetingCtrl>.GetInstance().SetSoundVoice(value);
    }

    private void Close()
    {
        UITools.PopUIVIew_Close(this.transform, () =>
        {
            UIManager.HideUI(this);
        });
    }

    private void Quite()
    {
        // The action passed here ends the monitor's time check, stops the background music and
        // calls Application.Quit, in that order.
        UIData_WarnPage uiData = new UIData_WarnPage("系统提示", "是否退出游戏？", null, () => { SingletonInstance<FakeServer.S_PlayerMonitorCtrl>.GetInstance().EndCheckTime(); SoundManager.GetInstance().StopBGMusic(); Application.Quit(); }, "取消", "退出");
        SingletonInstance<WarnPageCtrl>.GetInstance().BeginWarnPage(uiData);
    }


}
