using UnityEngine;

/// <summary>
/// A touch button. A press (Down) holds it until Up; a tap sends function to target, with param
/// once one was set. A disabled button or an empty function does nothing.
/// </summary>
public class MUI_Button : MonoBehaviour
{
    public GameObject target;
    public string function = string.Empty;
    public int param;
    public bool useParam;
    public bool buttonEnabled = true;
    protected bool isDown;

    public virtual void SetEnabled(bool on)
    {
        buttonEnabled = on;
        if (!on)
            isDown = false;
    }

    public virtual void IsDown(BoolRef down)
    {
        down.val = isDown;
    }

    public virtual void MUI_SetParam(int val)
    {
        param = val;
        useParam = true;
    }

    public virtual void MUI_SetFunction(string name)
    {
        function = name;
    }

    public virtual void Down()
    {
        if (!buttonEnabled)
            return;
        isDown = true;
        MUI_Input.MUIObject = gameObject;
    }

    public virtual void Up()
    {
        isDown = false;
    }

    public virtual void Tap()
    {
        if (!buttonEnabled || function.Length == 0 || !target)
            return;
        if (useParam)
            target.SendMessage(function, param);
        else
            target.SendMessage(function);
    }
}
