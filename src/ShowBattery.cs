/*
 * Shows the device battery state and level in the attached Text by polling Battery.GetBattery,
 * first after 100 ms and then every second, until the object is destroyed.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(Text))]
public class ShowBattery : MonoBehaviour {

    void Start()
    {
        var text = GetComponent<Text>();
        Observable.Timer(TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1))
            .TakeUntilDestroy(gameObject)
            .Select(_ => Battery.GetBattery())
            .Subscribe(battery =>
            {

                text.text = string.Format("State:{0} Level:{1}%", battery.BatteryState.ToString(), battery.BatteryLevel);
            });
        
    }


}
