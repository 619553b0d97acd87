/*
 * Area2D whose _Ready and IsCave bodies are empty, adding no behaviour.
 */
using Godot;

public class CaveTrigger : Area2D
{
    public override void _Ready()
    {

    }

    public void IsCave()
    {
     
    }

    
   
}
