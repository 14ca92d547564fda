/// <summary>
/// A checkbox: a tap toggles it and sends its function to its target with the new value.
/// </summary>
public class CloudSave_Checkbox : MUI_Button
{
    public bool isChecked;

    public override void Tap()
    {
        if (!buttonEnabled)
            return;
        isChecked = !isChecked;
        if (function.Length > 0 && target)
            target.SendMessage(function, isChecked);
    }
}
