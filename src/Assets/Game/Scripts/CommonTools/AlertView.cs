/*
 * Holds the titles and callbacks for an alert's cancel and OK buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Amazing.Unity;

public class AlertViewOptions
{
    public string cancelButtonTitle;
    public Action cancelButtonDelegate;
    public string okButtonTitle;
    public Action okButtonDelegate;
}
