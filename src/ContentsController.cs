/*
 * Copies the FLAG value from row 1 of the contents_controll CSV table into bIsUseTrap, which stays
 * false until SetData runs.
 */
using UnityEngine;

public class ContentsController : GSingleton<ContentsController> {

    public bool bIsUseTrap = false;

    public void SetData()
    {
        CSVData data = ClassSingleton<CSVDataManager>.Instance.GetData("contents_controll");

        //1 : 사용 , 0 : 미사용
        bIsUseTrap = data.GetBoolValue(1, "FLAG");
    }
}
