/*
 * Sprite lookup singleton that keeps sprites per atlas name, both as a name map and as the
 * original array. AddSpriteRange fills both for an atlas. GetSprite, GetSprtieDic and GetSprtieAry
 * read them back and return null for an unknown atlas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
  public sealed class SpriteMa : Singleton<SpriteMa>
  {
    public  Sprite[] mSpriteAry;
    private bool mInit = false;
    private Dictionary<string, Sprite> mSpriteDic = new Dictionary<string, Sprite>();

    private Dictionary<string,Dictionary<string, Sprite>> mSpriteAtlasDic = new Dictionary<string, Dictionary<string, Sprite>>();
    private Dictionary<string,Sprite[]> mSpriteAtlasAry = new Dictionary<string,Sprite[]>();
    private SpriteMa()
    {
      // mSpriteAry has no initializer, so at this point it is null and Init only sets mInit.
      Init();
    }

    public void Init()
    {
      // The body runs once; later calls return at once even if mSpriteAry has been filled since.
      if (mInit)
        return;

      mInit = true;

      if (mSpriteAry != null)
        for (int i = 0; i < mSpriteAry.Length; i++)
        {
          if (mSpriteAry[i] == null)
            continue;

          if (mSpriteDic.ContainsKey(mSpriteAry[i].name))
          {
            Debug.LogError("spriteManager name same" + mSpriteAry[i].name);
          }
          else
          {
            mSpriteDic.Add(mSpriteAry[i].name, mSpriteAry[i]);
          }

        }

    }


    public void AddSpriteRange(string altas ,Sprite[] list)
    {
      if (!mSpriteAtlasDic.ContainsKey(altas))
        mSpriteAtlasDic.Add(altas, new Dictionary<string, Sprite>());

      Dictionary<string, Sprite> dic = mSpriteAtlasDic[altas];
      foreach (var sprite in list)
      {
         // Calling again for the same atlas throws, either at this Add for a repeated sprite name
         // or at mSpriteAtlasAry.Add otherwise.
         dic.Add(sprite.name, sprite);
      }
      mSpriteAtlasAry.Add(altas, list);
    }

    public Sprite GetSprite(string atlas,string name)
    {
     if(!mSpriteAtlasDic.ContainsKey(atlas))
        return null;

      Dictionary<string,Sprite> dic= mSpriteAtlasDic[atlas];
      if (!dic.ContainsKey(name))
      {
        PLDebug.LogError("没有找到图片:" + name);
        return null;
      }
      return dic[name];
    }

    public Dictionary<string,Sprite> GetSprtieDic(string atlas)
    {
      if (!mSpriteAtlasDic.ContainsKey(atlas))
        return null;
      // Returns the stored dictionary itself, so a caller's changes to it affect GetSprite.
      return   mSpriteAtlasDic[atlas];
    }

    public Sprite[] GetSprtieAry(string atlas)
    {
      if (!mSpriteAtlasAry.ContainsKey(atlas))
        return null;
      return mSpriteAtlasAry[atlas];
    }
  }
}
