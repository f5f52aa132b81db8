/*
 * Panel parts for a hero-training screen. SelectHeroPanel, TrainingHeroPanel and TrainingEndPanel
 * show and hide their root object with NGUITools.SetActive and draw the hero through a SelectHero
 * card. BasicPanel fills a hero list with heroes below level 80. SelectHeroPanel shows the chosen
 * hero and the building's hourly experience. TrainingHeroPanel predicts the hero's level from
 * elapsed time on each Update call, and its Open must run first. TrainingEndPanel shows old stats
 * next to the ones the server sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
internal class BasicPanel
{
    [SerializeField]
    private TrainningHeroList _trainningHeroList;

    public void Open()
    {
        List<Hero> allHeroList = HeroManager.Instance.HeroList;
        List<Hero> heroList = new List<Hero>();

        for (int i = 0; i < allHeroList.Count; ++i)
        {
            // Level-80 heroes are left out, and the level prediction in TrainingHeroPanel also
            // stops at 80.
            if (allHeroList[i].LiquidData.Level == 80)
                continue;

            heroList.Add(allHeroList[i]);
        }

        // If either hero sits in any deck, the one in fewer decks sorts first, so deck counts 0
        // and 2 put a before b. Otherwise the higher level sorts first, then the higher rank, and
        // full ties compare equal.
        heroList.Sort(delegate(Hero a, Hero b)
        {
            List<int> containIndexA = DeckManager.Instance.GetContainDeckIndexList(a.FixedData.Srl);
            List<int> containIndexB = DeckManager.Instance.GetContainDeckIndexList(b.FixedData.Srl);

            if (containIndexA.Count + containIndexB.Count != 0)
            {
                return containIndexA.Count.CompareTo(containIndexB.Count);
            }
            else if (a.LiquidData.Level < b.LiquidData.Level)
                return 1;
            else if (a.LiquidData.Level > b.LiquidData.Level)
                return -1;
            else if (a.LiquidData.Level == b.LiquidData.Level)
            {
                if (a.LiquidData.Rank < b.LiquidData.Rank)
                    return 1;
                else if (a.LiquidData.Rank > b.LiquidData.Rank)
                    return -1;
            }

            return 0;
        });

        _trainningHeroList.SetData(heroList, -1);
    }
}

[Serializable]
internal class SelectHeroPanel
{
    [SerializeField]
    private GameObject _selectHeroPanel;
    [SerializeField]
    private SelectHero _selectHero;
    [SerializeField]
    private GameObject _emptyHero;
    [SerializeField]
    private UILabel _hourEXPLabel;
    [SerializeField]
    private UIButton _trainingBtn;

    public void Open(Hero hero, int buildingID)
    {
        NGUITools.SetActive(_selectHeroPanel, true);

        // With no hero, the empty placeholder shows and the training button is disabled, so
        // training cannot start with nothing selected.
        if (hero != null)
        {
            NGUITools.SetActive(_selectHero.gameObject, true);
            NGUITools.SetActive(_emptyHero, false);

            _selectHero.SetData(hero);
            _trainingBtn.isEnabled = true;
        }
        else
        {
            NGUITools.SetActive(_selectHero.gameObject, false);
            NGUITools.SetActive(_emptyHero, true);

            _trainingBtn.isEnabled = false;
        }

        CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");
        // PRODUCTION_RATE is treated as experience per minute, so a rate of 25 shows as 1500 per
        // hour.
        _hourEXPLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.EXP_PER_HOUR), Constants.ConvertCommaNnumber(structureData.GetIntValue(buildingID, "PRODUCTION_RATE") * 60));
    }

    public void Close()
    {
        NGUITools.SetActive(_selectHeroPanel, false);
    }
}

[Serializable]
internal class TrainingHeroPanel
{
    [SerializeField]
    private GameObject _trainingHeroPanel;
    [SerializeField]
    private SelectHero _selectHero;
    [SerializeField]
    private UILabel _elapsedTimeLabel;
    [SerializeField]
    private UILabel _expectLevelLabel;
    [SerializeField]
    private GameObject _warning;
    [SerializeField]
    private UIButton _trainingStopBtn;

    /// <summary>
    /// Open sets these and Update reads them: the training start, the hero, experience per minute,
    /// and the predicted level with its HERO_EXP cap, which Update raises as time passes.
    /// </summary>
    DateTime _startTime;
    Hero _hero;
    int _expPerMin;
    int _maxExp;
    int _expectLevel;

    public void Open(Hero hero, CTraining training, int buildingID)
    {
        NGUITools.SetActive(_trainingHeroPanel, true);

        _hero = hero;

        _selectHero.SetData(_hero);

        CSVData levelData = ClassSingleton<CSVDataManager>.Instance.GetData("level");
        CSVData structureData = ClassSingleton<CSVDataManager>.Instance.GetData("structure");

        _startTime = training.dtStartTime;
        _expPerMin = structureData.GetIntValue(buildingID, "PRODUCTION_RATE");
        // Prediction starts at the current level, with that level's HERO_EXP as the cap to beat.
        _expectLevel = _hero.LiquidData.Level;
        _maxExp = levelData.GetIntValue(_expectLevel, "HERO_EXP");
    }

    public void Close()
    {
        NGUITools.SetActive(_trainingHeroPanel, false);
    }

    public void Update()
    {
        TimeClass timeClass = new TimeClass();
        // Whole seconds since the training start, minus UserManager's nTimeSpan.
        int tempElapsedTime = (int)((DateTime.Now - _startTime).TotalSeconds - GSingleton<UserManager>.UniqueInstance.nTimeSpan);
        timeClass.SetTime(tempElapsedTime);

        _elapsedTimeLabel.text = string.Format(ServiceText.GetSerivceText(ServiceText.eTextID.TRAINING_TIME_STRING), timeClass.GetTime());

        // During the first minute a warning shows and stopping is disabled; from 60 seconds on,
        // stopping is allowed.
        if (tempElapsedTime < 60)
        {
            NGUITools.SetActive(_warning, true);
            _trainingStopBtn.isEnabled = false;
        }
        else
        {
            NGUITools.SetActive(_warning, false);
            _trainingStopBtn.isEnabled = true;
        }

        // Only whole minutes earn experience: 150 seconds at 20 per minute gives 2 * 20 = 40.
        int nowTraingEXP = (tempElapsedTime / 60 * _expPerMin);
        int expectEXP = (int)_hero.LiquidData.Exp + nowTraingEXP;

        // While the predicted experience passes the cap, step up a level and load its HERO_EXP,
        // until the experience is below the cap or level 80 is reached. Level 5 with cap 100 and
        // expected 250 moves to level 6 with cap 200, then level 7 with cap 300, and stops at 7.
        // The level and cap persist, so later frames resume from there.
        if (_maxExp < expectEXP)
        {
            bool bBreak = false;

            CSVData csvLevel = ClassSingleton<CSVDataManager>.Instance.GetData("level");

            do
            {
                if (80 <= _expectLevel)
                    bBreak = true;
                else
                {
                    _expectLevel++;
                    _maxExp = csvLevel.GetIntValue(_expectLevel, "HERO_EXP");

                    if (expectEXP < _maxExp)
                        bBreak = true;
                }
            } while (false == bBreak);
        }

        _expectLevelLabel.text = string.Format("Lv. {0}" , _expectLevel );
    }
}

[Serializable]
internal class TrainingEndPanel
{
    [SerializeField]
    private GameObject _trainingEndPanel;
    [SerializeField]
    private SelectHero _selectHero;
    [SerializeField]
    private UILabel _elapsedTimeLabel;
    [SerializeField]
    private UILabel _oldLevelLabel;
    [SerializeField]
    private UILabel _oldHPLabel;
    [SerializeField]
    private UILabel _oldATKLabel;
    [SerializeField]
    private UILabel _oldDEFLabel;
    [SerializeField]
    private UILabel _oldDEXLabel;
    [SerializeField]
    private UILabel _currentLevelLabel;
    [SerializeField]
    private UILabel _currentHPLabel;
    [SerializeField]
    private UILabel _currentATKLabel;
    [SerializeField]
    private UILabel _currentDEFLabel;
    [SerializeField]
    private UILabel _currentDEXLabel;

    public void Open(Hero hero, CHero serverHeroData, DateTime startTime)
    {
        NGUITools.SetActive(_trainingEndPanel, true);

        TimeClass timeClass = new TimeClass();
        int tempElapsedTime = (int)(DateTime.Now - startTime).TotalSeconds;
        timeClass.SetTime(tempElapsedTime);

        _elapsedTimeLabel.text = timeClass.GetTime();

        // Old values come from the hero before UpdateServerData overwrites it. New values come
        // from serverHeroData, whose nrgStat holds HP, ATK, DEF and DEX at indices 0 to 3.
        _oldLevelLabel.text = string.Format("Lv. {0}",hero.LiquidData.Level);
        _currentLevelLabel.text = string.Format("Lv. {0}",serverHeroData.Level);

        _oldHPLabel.text = Constants.ConvertCommaNnumber(hero.Status.HP);
        _currentHPLabel.text = Constants.ConvertCommaNnumber(serverHeroData.nrgStat[0]);

        _oldATKLabel.text = Constants.ConvertCommaNnumber(hero.Status.ATK);
        _currentATKLabel.text = Constants.ConvertCommaNnumber(serverHeroData.nrgStat[1]);

        _oldDEFLabel.text = Constants.ConvertCommaNnumber(hero.Status.DEF);
        _currentDEFLabel.text = Constants.ConvertCommaNnumber(serverHeroData.nrgStat[2]);

        _oldDEXLabel.text = Constants.ConvertCommaNnumber(hero.Status.DEX);
        _currentDEXLabel.text = Constants.ConvertCommaNnumber(serverHeroData.nrgStat[3]);

        // Runs after the old labels are filled and before the card is redrawn, so the card shows
        // the new data.
        hero.UpdateServerData(serverHeroData);
        _selectHero.SetData(hero);
    }

    public void Close()
    {
        NGUITools.SetActive(_trainingEndPanel,false);
    }
}
