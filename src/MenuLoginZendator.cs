using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class MenuLoginZendator : Menu
{
    public Text labelUserName;

    public RectTransform panelRegister;
    public RectTransform panelLogin;
    public RectTransform panelForgotPassword;

    public InputField  inputLoginUserName;
    public InputField  inputLoginPassword;

    public InputField inputRegisterUserName;
    public InputField inputRegisterPassword;
    public InputField inputRegisterEMail;

    public InputField inputForgotPasswordEMail;

    public Text labelStatusLogin;
    public Text labelStatusRegister;
    public Text labelStatusForgotPassword;

    public RectTransform panelLoginFacebook;
    public RectTransform panelLoginGooglePlay;
    public RectTransform panelLoginGameCenter;

    public MenuLoginZendator() {
    }

    override public void Awake()
    {
        base.Awake();
    }

    override public void OnMenuOpen()
    {
        base.OnMenuOpen();

        ShowLogin();
    }

    override public void OnMenuClosed()
    {
        base.OnMenuClosed();
    }

    public void OnBackClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuManager.BackMenu();
    }

    public void ShowLogin()
    {
        panelRegister.gameObject.SetActive(false);
        panelForgotPassword.gameObject.SetActive(false);
        panelLogin.gameObject.SetActive(true);

        panelLoginGooglePlay.gameObject.SetActive(false);
        panelLoginGameCenter.gameObject.SetActive(false);

#if UNITY_IOS && !UNITY_EDITOR
       panelLoginGameCenter.gameObject.SetActive(true);
#else
        panelLoginGooglePlay.gameObject.SetActive(true);
#endif


        panelLoginFacebook.gameObject.SetActive(GameEngine.buildConfiguration.isFacebookSDKSupported);

        labelStatusLogin.text = string.Empty;

    }

    public void ShowRegister()
    {
        panelLogin.gameObject.SetActive(false);
        panelForgotPassword.gameObject.SetActive(false);
        panelRegister.gameObject.SetActive(true);
        labelStatusRegister.text = string.Empty;
    }

    public void ShowForgotPassword()
    {
        panelLogin.gameObject.SetActive(false);
        panelForgotPassword.gameObject.SetActive(true);
        panelRegister.gameObject.SetActive(false);
        labelStatusForgotPassword.text = string.Empty;
    }



    public void OnLinkZendatorID()
    {

    }

    public void OnShowRegisterPanel()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        ShowRegister();
    }

    public void OnShowLoginPanel()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        ShowLogin();
    }

    public void OnShowForgotPasswordPaneFl()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        ShowForgotPassword();
    }

    public void OnLogin()
    {
        ShowSpinner(null, -1f);

        GameEngineSingleton<PlayerAccount>.Instance.LoginWithZendatorID(inputLoginUserName.text,
            inputLoginPassword.text,
            OnLoginResult,
            OnLoginError);
    }

    public void OnRegister()
    {
        ShowSpinner(null, -1f);

        GameEngineSingleton<PlayerAccount>.Instance.AddZendatorID(inputRegisterUserName.text,
            inputRegisterPassword.text,
            inputRegisterEMail.text,
            OnAddZendatorIDResult,
            OnLoginError);
    }

    public void OnSend()
    {
        GameEngineSingleton<PlayerAccount>.Instance.SendRecoveryMail(
            inputForgotPasswordEMail.text,
            OnSendRecoveryMailResult,
            OnLoginError);
    }

    public void OnCancel()
    {
        CancelInvoke("OnCancel");
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);

        if (panelForgotPassword.gameObject.activeSelf)
        {
            ShowLogin();
        }
        else if (panelRegister.gameObject.activeSelf)
        {
            ShowLogin();
        }
        else
        {
           menuManager.PopMenu(false);
        }
    }

    public void OnAddZendatorIDResult(GameEnginePlayerAccountAddZendatorIDResult result)
    {
        HideSpinner();
        OnCancel();
        menuManager.PopMenu(false);
    }

    public void OnLoginResult(GameEnginePlayerAccountLoginResult result)
    {
        HideSpinner();
        OnCancel();
    }

    public void OnSendRecoveryMailResult(GameEnginePlayerAccountSendRecoveryMailResult result)
    {
        HideSpinner();
        Invoke("OnCancel", 1.0f);
        labelStatusForgotPassword.text = "Recovery mail sent";
    }

    public void OnLoginError(GameEnginePlayerAccountError error)
    {
        HideSpinner();
     
        labelStatusLogin.text = error.errorMessage;
        labelStatusRegister.text = error.errorMessage;
        labelStatusForgotPassword.text = error.errorMessage;
    }

    public void OnLoginFacebook()
    {
        ShowSpinner(null, -1f);

        GameEngineSingleton<PlayerAccount>.Instance.LoginWithFacebook(
            OnLoginResult,
            OnLoginError);
    }

    public void OnLoginGooglePlay()
    {
        ShowSpinner(null, -1f);

        if (!GameEngineSingleton<GameEngineGameCenter>.Instance.IsAuthenticated())
        {
            GameEngineSingleton<GameEngineGameCenter>.Instance.Authenticate(()=>
            {
                GameEngineSingleton<PlayerAccount>.Instance.LoginWithGooglePlay(
                    OnLoginResult,
                    OnLoginError);
            },(string error)=> {
                OnLoginError(new GameEnginePlayerAccountError { errorMessage = error });
            });
        }
        else
        { 
            GameEngineSingleton<PlayerAccount>.Instance.LoginWithGooglePlay(
                OnLoginResult,
                OnLoginError);
        }
    }

    public void OnLoginGameCenter()
    {
    }

}
