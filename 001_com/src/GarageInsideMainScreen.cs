/*
 * Relays each garage main-screen button press to its matching event. The events default to empty
 * delegates, so a press with no listener does nothing.
 */
using System;
using BelmeZa;
using AllalorTools;
using UnityEngine;

public class GarageInsideMainScreen : UIScreen
{
    public event Action OnOptionClick = delegate { };
    public event Action OnChangeDinotruxClick = delegate { };
    public event Action OnChangeReptoolsClick = delegate { };
    public event Action OnDawnOfConstructionClick = delegate { };
    public event Action OnGarageOusideClick = delegate { };

    public void OnOptionMenuButton()
    {
        OnOptionClick();
    }

    public void OnGarageOutsideButton()
    {
        OnGarageOusideClick();
    }
    public void OnDawnOfConstructionButton()
    {
        OnDawnOfConstructionClick();
    }
    public void OnChangeReptoolButton()
    {
        OnChangeReptoolsClick();
    }
    public void OnChangeDinotruxButton()
    {
        OnChangeDinotruxClick();
    }
}  
