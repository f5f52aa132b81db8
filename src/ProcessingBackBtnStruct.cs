/*
 * Pairs a ProcessingBackBtn value with a game object name; the constructor sets both public
 * fields.
 */
using UnityEngine;

public class ProcessingBackBtnStruct
{    
    public ProcessingBackBtn FuncProcessingBackBtn;
    public string GameobjectName = string.Empty;

    public ProcessingBackBtnStruct(ProcessingBackBtn funcProcessingBackBtn, string gameobjectName)
    {
        this.FuncProcessingBackBtn = funcProcessingBackBtn;
        this.GameobjectName = gameobjectName;
    }
}
