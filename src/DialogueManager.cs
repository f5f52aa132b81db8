/*
 * Loads one hero's dialogue lines from the herostage_talk CSV table into a queue and hands them
 * out in order. Each DialogueScript records portrait, name, text, side, and whether the line plays
 * before or after the battle. Callers ask HaveNextScript or GetScript for their current phase, and
 * only the front line is checked, so pre-battle lines must all come first for both phases to be
 * reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogueScript {
    public Texture _portraitTexture;       // 대사에 표시될 캐릭터의 포트레이트
    public string _characterName;        // 대사에 표시될 캐릭터의 이름
    public string _script;               // 대사
    public bool _position;               // 대사와 캐릭몬의 위치
    public bool _startScirpt;            // 전투 시작전 대사인지 전투 시작후에 나오는 대사인지

    public DialogueScript( int id, string portraitName, string characterName, string script, string position ) {
        _portraitTexture = AssetController.UniqueInstance.GetAsset<Texture>( "ArtAsset/UI/portraitui108", portraitName, false );
        _characterName = characterName;
        _script = script;
        // Only the exact string "R" sets the right-hand position (true); anything else gives
        // false.
        if ( position.Substring(0).Equals("R") ) {
            _position = true;
        } // if    
        else {
            _position = false;
        } // else

        // The last three digits of the id pick the phase: 12005 gives 5, a pre-battle line, while
        // 12105 gives 105, a post-battle line.
        if ( (id % 1000) >= 100 ) {
            _startScirpt = false;
        } // if
        else {
            _startScirpt = true;
        } // else
    } // DialogueScript()
} // class DialogueScript

public class DialogueManager {
    const int _columnCount = 6;

    Queue<DialogueScript> _scriptList = new Queue<DialogueScript>(); 

    /// <summary>
    /// 영웅별 아이디에 맞는 대사를 찾아 저장한다.
    /// </summary>
    public DialogueManager( int index ) {
        CSVData herostageTalk = ClassSingleton<CSVDataManager>.Instance.GetData( "herostage_talk" );
        if( herostageTalk == null ) {
            Debug.Log("DialogueManager creator, HERO_STAGE_TALK_FILENAME not exist");
            return;
        } // if

        Dictionary<int, List<string>> script = herostageTalk.GetRowWithGroup( index, 1000 );
        if ( script.Count == 0 ) {
            Debug.Log("DialogueManager creator, " + index + " group not exist");
            return;
        } // if

        _scriptList = new Queue<DialogueScript>();
        foreach ( var Datas in script ) {
            string characterName = Util.GetTextFromCSV( herostageTalk, Datas.Key, "NAME_ID" );
            // Stops at the first row missing a name or text; rows already queued stay, and later
            // rows are not loaded.
            if ( string.IsNullOrEmpty( characterName ) ) {
                Debug.LogError("DialogueManager.DialogueManager, dataid:" + Datas.Key + ", key column:NAME_ID");
                return;
            } // if

            string scriptMessage = Util.GetTextFromCSV( herostageTalk, Datas.Key, "TEXT_ID" );
            if ( string.IsNullOrEmpty( scriptMessage ) ) {
                Debug.LogError("DialogueManager.DialogueManager, dataid:" + Datas.Key + ", key column:TEXT_ID");
                return;
            } // if

            // Column 1 supplies the portrait name and column 4 the position code.
            DialogueScript script2 = new DialogueScript ( Datas.Key, Datas.Value[1], characterName, scriptMessage, Datas.Value[4] );
            _scriptList.Enqueue( script2 );
        } // foreach
    } // DialogueManager()

    public DialogueScript GetScript( bool startScript ) {
        if ( _scriptList.Count > 0 ) {
            // A mismatching front entry blocks the queue: null is returned without looking
            // further, and nothing is removed.
            if ( _scriptList.Peek()._startScirpt == startScript ) {
                return _scriptList.Dequeue();
            }
        } // if
            
        return null;
    } // GetScript()

    public bool HaveNextScript( bool startScript ) {
        if ( _scriptList.Count > 0 ) {
            // Same test as GetScript but without removing, so it tells whether GetScript would
            // return a line.
            if ( _scriptList.Peek()._startScirpt == startScript ) {
                return true;
            }
        } // if

        return false;
    } // HaveNextScript()
} // class DialogueManager
