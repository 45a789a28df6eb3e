/*
 * Serializable structs pairing a preloader error code with a list of texts, each text tagged with
 * a system language.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BelmeZa;

using AllalorTools;



    [Serializable]
    public struct FirstLoadingErrorContent
    {
        public PreloaderErrorCodes m_ErrorCode;
        public List<FirstLoadingContent> m_TextContent;
    }

    [Serializable]
    public struct FirstLoadingContent
    {
        public SystemLanguage m_SystemLanguage;
        public string m_Text;
    }
