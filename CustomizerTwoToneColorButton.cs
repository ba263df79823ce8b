/*
 * Customizer button that, when activated, copies the colour of one of its child sprites into slot
 * one or two of a shared two-tone object, chosen by Type. ManualInjection copies the inspector-set
 * TwoToneInjection into the interface field, Start finds the child sprite, and Activate writes its
 * colour.
 */
using Imagine.Mercury;
using UnityEngine;
using Zenject;

public class CustomizerTwoToneColorButton : CustomizerButton
{
    [HideInInspector]
    // explicit interface implementation no longer works with zenject
    public Imagine.Mercury.IUISprite Sprite;

    public TwoToneColorType Type;

    public TwoTone TwoToneInjection;
    public ITwoTone TwoTone;

    [Inject]
    public Imagine.Mercury.IInstantiator Instantiator { get; set; }

    [PostInject]
    public override void ManualInjection()
    {
        base.ManualInjection();

        this.TwoTone = TwoToneInjection;
    }

    public void Start()
    {
        // Do not move this into the Zenject constructor, because the
        // children are not instantiated there
        Transform spriteTransform;
        // Color1 reads the child named Main and any other type reads Detail; a missing child makes
        // Find return null and this method throw.
        if(Type==TwoToneColorType.Color1)
        {
            spriteTransform=base.transform.Find("Main");
        }else
        {
            spriteTransform=base.transform.Find("Detail");
        }
        
        Sprite =this.Instantiator.GetComponent<Imagine.Mercury.IUISprite>(spriteTransform.gameObject);
    }

    protected override void Activate()
    {
        switch (Type)
        {
            case TwoToneColorType.Color1:
                {
                    TwoTone.Color1 = Sprite.color;
                    break;
                }
            case TwoToneColorType.Color2:
                {
                    TwoTone.Color2 = Sprite.color;
                    break;
                }
        }
    }
}
