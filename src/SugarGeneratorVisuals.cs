/*
 * Shows a sugar generator's state by swapping a matcap texture on its renderer. SwitchState picks
 * the shader property for the configured color channel and the texture for the given status. It
 * then sets that texture on the first of the renderer's materials that has an _RGBChannelMask
 * texture.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class SugarGeneratorVisuals {

    [SerializeField]
    private matcapChannel statusEffectChannel;

    [SerializeField]
    private Texture2D generateMatcap;
    [SerializeField]
    private Texture2D chewMatcap;
    [SerializeField]
    private Texture2D boostedMatcap;

    public Renderer rend;

    public void SwitchState(sugarGenerationVisualStatus status) {
        // Without a renderer the call logs a message and changes nothing.
        if (rend == null) {
            Debug.Log("No renderer attached!");
            return;
        }

        // Blue is the default property name, so the blue channel needs no case below.
        var channel = "_MatcapBlueChannel";

        switch (statusEffectChannel) {
            case matcapChannel.red:
                channel = "_MatCapRedChannel";
                break;
            case matcapChannel.green:
                channel = "_MatcapGreenChannel";
                break;
        }

        Texture2D targetMatcap;

        switch (status) {
            case sugarGenerationVisualStatus.boosted:
                targetMatcap = boostedMatcap;
                break;
            case sugarGenerationVisualStatus.chew:
                targetMatcap = chewMatcap;
                break;
            // The generate status, and any other value, uses the generate matcap.
            default:
                targetMatcap = generateMatcap;
                break;
        }

        // Renderer.materials gives per-renderer material instances, so only this renderer changes;
        // if no material has the mask, sourceMat is null and nothing changes.
        var sourceMat = rend.materials
            .Where(x => x.GetTexture("_RGBChannelMask") != null)
            .FirstOrDefault();

        if (sourceMat != null) {
            sourceMat.SetTexture(channel, targetMatcap);
        }

    }
    public enum sugarGenerationVisualStatus {
        chew, generate, boosted
    }
    
    private enum matcapChannel {
        red, green, blue
    }
}
