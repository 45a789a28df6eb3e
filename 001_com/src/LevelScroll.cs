/*
 * Screen that fills a scroll list with 51 rows whose data models are the strings "0" to "50",
 * starting at index 0.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class LevelScroll : UIScreen
{
    public BelmeZa.RData m_Model;
    public UIScrollList m_Scroll;

    void Start()
    {
        var dataModels = new List<DataModelScroll>();
        
        for (int i = 0; i < 51; i++)
        {
            dataModels.Add(new DataModelScroll(m_Model, i.ToString()));
        }

        m_Scroll.InitScrollList(0, 10, dataModels);
    }
}
