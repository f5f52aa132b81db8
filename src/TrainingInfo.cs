/*
 * Tracks running trainings, each pairing a hero serial and a structure serial with a start time,
 * in two dictionaries that share the same CTraining objects. Decode, Insert and Remove each update
 * both dictionaries, so a training can be found from either serial.
 */
using System;
using System.Collections.Generic;
using NetworkModule;

public class CTraining
{
	public long nHeroSrl;
	public long nStructureSrl;
	public long nStartTime;
	public DateTime dtStartTime;

	public CTraining()
	{
	}

	public void Decodefrom( InPacket iPacket )
	{
        nHeroSrl = (long)iPacket.Decode8();
        nStructureSrl = (long)iPacket.Decode8();
        nStartTime = (long)iPacket.Decode8();
        dtStartTime = iPacket.DecodeDateTime();
	}
}

public class CTrainingManager
{
    public Dictionary<long, CTraining> dictTrainingByHero = new Dictionary<long, CTraining>();
    public Dictionary<long, CTraining> dictTrainingByStructure = new Dictionary<long, CTraining>();

    public CTrainingManager()
    {
    }

    public void Decodefrom(InPacket iPacket)
	{
        // The count is a single byte, so at most 255 trainings are read, and existing entries are
        // not cleared first.
        int nTrainingCount = (int)iPacket.Decode1();
        for (int i = 0; i < nTrainingCount; i++)
        {
            CTraining pTraining = new CTraining();
            pTraining.Decodefrom(iPacket);
            dictTrainingByHero.Add(pTraining.nHeroSrl, pTraining);
            dictTrainingByStructure.Add(pTraining.nStructureSrl, pTraining);
        }
	}

    public void Insert(CTraining pTraining)
    {
        // Add throws ArgumentException if the hero or structure serial is already present.
        dictTrainingByHero.Add(pTraining.nHeroSrl, pTraining);
        dictTrainingByStructure.Add(pTraining.nStructureSrl, pTraining);
    }

    public void Remove(long nHero, long nStructure)
    {
        // The two keys are removed independently, and Remove ignores a key that is absent.
        dictTrainingByHero.Remove(nHero);
        dictTrainingByStructure.Remove(nStructure);
    }
}
