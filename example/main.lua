tool:Vibrate()
tool:showToast('saved')
print('e-mail', tool:Email('a@b.c'))
tool:ChangeParticleColor(particle, 1/3, 1, 0.5, 0.25)
effect.action = function(id) print('ended', id) end
effect:EffectPlayEnd(3.7)
print(tostring(tool), tool == effect, pcall(function() tool.Vibrate() end))
