/*
 * Byte-backed social platforms, Facebook at 1 and each next one higher, LinkedIn at 8.
 */
using System.ComponentModel.DataAnnotations;

namespace Egg.Shared.Domain.MarketingCampaign
{
  public enum SocialMediaChannel : byte
  {
      Facebook = 1, YouTube, Google, TikTok, Instagram, Threads, Twitter, LinkedIn
  }
}
